/*
 * On its first update, starts a background thread that reads an asset list from XML and loads each
 * listed texture through the shared ContentManager, then raises m_IsDoneLoading. Meanwhile each
 * draw animates the Chompo sprite and the loading label, and adds a coloured piece about every
 * half second that slides right and fades in. m_SyncObj guards the content manager between the
 * thread and AddPiece. When loading ends, the screen switches to the company logo or title screen
 * depending on config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using SelbeVan.Common;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using System.Xml.Linq;

namespace PelrabexXna
{
	public class LoadingScreen : GameScreenBase
	{
		const float ChompoYPos = 400;		
		SpriteFont		m_Font;
		SpriteBatch		m_Batch;
		
		ISprite			m_ChompoSprite;
		LabelControl	m_LoadingText;
		List<ISprite>	m_Pieces;
		TimeSpan		m_TimeSinceLastPieceAdded;
		
		public override string ScreenName
		{
			get { return "LoadingScreen"; }
		}
		
		bool hasBegunPreloading = false;
		
		ThreadStart m_ThreadStart;
		object m_SyncObj;
		/// <summary>
		/// m_NumAssets counts every Asset element, including ones skipped for lacking a value.
		/// </summary>
		long m_NumAssetsLoaded = 0;
		long m_NumAssets = 0;
		bool m_IsDoneLoading = false;
		protected override void OnLoad ()
		{			
			m_Font 	= m_ContentManager.Load<SpriteFont>("MenuFont");
			m_Batch	= new SpriteBatch(m_GraphicsDevice);
					
			m_LoadingText 		= new LabelControl();
			
			m_LoadingText.Initialize(m_Font);
			m_LoadingText.Text 			= "Loading...";
			m_LoadingText.Scale			= new Vector2(1.25f);
			// Centres the label on x = 640 using its Size, which is read after Text and Scale are
			// set.
			m_LoadingText.Position	= new Vector2(640 - (m_LoadingText.Size.X / 2), 180 );
			m_LoadingText.Color			= Color.Yellow;
			
			m_Pieces	= new List<ISprite>();
		
			m_ChompoSprite	= SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("ChompoSprite"));
			m_ChompoSprite.LoadContent(m_ContentManager);
			m_ChompoSprite.Scale	= new Vector2(0.75f);
			m_ChompoSprite.UpdateAnimations(0);
			m_ChompoSprite.Position 		= new Vector2(896, ChompoYPos);
		
			m_SyncObj 	= new object();
		}
		
		public override void OnUpdate (GameTime gameTime)
		{
			// The flag makes the loading thread start exactly once, on the first update.
			if (!hasBegunPreloading)
			{
				hasBegunPreloading = true;
				m_ThreadStart 		= PreloadAssets;
				Thread asyncThread	= new Thread(m_ThreadStart) { Priority = ThreadPriority.AboveNormal };
				asyncThread.Start();
			}
			
			// The loading thread also sets this after a failure, so an error still leads on to the
			// next screen.
			if (m_IsDoneLoading)
			{
				bool showCompanyLogo = GameContext.Config.GetResource("ShowCompanyLogo").GetBoolAttribute("value", true);
			
				if (showCompanyLogo)
				{
					SwitchToScreen(new SwitchScreenEventArgs("CompanyLogoScreen"));
				}
				else
				{
					SwitchToScreen(new SwitchScreenEventArgs("TitleScreen"));
				}
			}

			base.OnUpdate (gameTime);
		}

		public override void OnClear ()
		{
			m_GraphicsDevice.Clear(Color.Black);
		}

		
		Random	rand	= new Random();
		
		public override void OnDraw ()
		{
			base.OnDraw ();
			
			// Time advances a fixed 16 ms per draw, not the real frame time, so a piece is added
			// on every 32nd draw (32 × 16 = 512 ms, the first total above 500).
			GameTime gt	= new GameTime(TimeSpan.FromMilliseconds(16), TimeSpan.FromMilliseconds(16));
			m_TimeSinceLastPieceAdded	+= gt.ElapsedGameTime;
			if (m_TimeSinceLastPieceAdded > TimeSpan.FromMilliseconds(500))
			{				
				m_TimeSinceLastPieceAdded	= TimeSpan.Zero;
				AddPiece ();
			}
			
			for (int x = 0; x < m_Pieces.Count; x++)
			{
				m_Pieces[x].UpdateSprite(gt);
			}
			
			m_ChompoSprite.UpdateSprite(gt);
			
			m_LoadingText.Update (gt);
		
			m_Batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			for (int x = 0; x < m_Pieces.Count; x++)
			{
				m_Pieces[x].DrawSpriteDuringSpriteBatch(m_Batch);
			}
			m_ChompoSprite.DrawSpriteDuringSpriteBatch(m_Batch);
			
			m_LoadingText.DrawDuringSpriteBatch(m_Batch);
			
			m_Batch.End();
		}

		private void AddPiece ()
		{
			ISprite	piece;
			
			// Next(0, 5) yields 0 to 4. Values 1 to 4 pick their named colour and 0 falls to Blue,
			// so each of the five colours is equally likely.
			int color	= rand.Next(0, 5);
			switch (color)
			{
				case 1:
					piece	= SpriteLoader.CreateSprite("Red");
					break;
				case 2:
					piece	= SpriteLoader.CreateSprite("Green");
					break;
				case 3:
					piece	= SpriteLoader.CreateSprite("Purple");
					break;
				case 4:
					piece	= SpriteLoader.CreateSprite("Yellow");
					break;
				default:
					piece	= SpriteLoader.CreateSprite("Blue");
					break;
			}
			
			// The preloading thread holds the content manager while it loads, and the textures it loads
			// are made on this thread: waiting for it here would stall both, so this piece is skipped.
			if (!Monitor.TryEnter(m_SyncObj))
			{
				return;
			}
			try
			{
				piece.LoadContent(m_ContentManager);
			}
			finally
			{
				Monitor.Exit(m_SyncObj);
			}
			piece.Scale	= new Vector2(0.55f);
			
			// Moves the piece from (400, 410) to (950, 410) over 3000 ms; when the move finishes,
			// the piece removes itself from m_Pieces through the captured variable.
			IAnimation moveAnim	= new Vector2Animation(new Vector2(ChompoYPos, ChompoYPos+10), new Vector2(950, ChompoYPos+10), 3000, AnimPlayEnum.Once, AnimPropertyEnum.Position);			
			moveAnim.AnimationFinished	+= (o, a) => {
				m_Pieces.Remove(piece);
			};
			
			piece.EnqueueAnimation(moveAnim);
			// The piece also fades in, from opacity 0 to 255 over 300 ms.
			piece.EnqueueAnimation(new ByteAnimation(0, 255, 300, AnimPlayEnum.Once, AnimPropertyEnum.Opacity));
			
			
			m_Pieces.Add(piece);
		}
		
		/// <summary>
		/// Runs on the background thread started in OnUpdate.
		/// </summary>
		private void PreloadAssets()
		{
			try
			{
				var xDoc 	= XDocument.Load("Resources/preloadAssets.xml");
				List<string> assets = new List<string>();
				var assetElements = xDoc.Root.Descendants("Asset");
				// Counting and collecting happen under the lock so that m_NumAssets is written
				// while the other thread is kept out.
				lock(m_SyncObj)
				{
					m_NumAssets = assetElements.Count ();
					foreach (var element in assetElements)
					{
						string fileName	= element.GetStringAttribute("value");
						
						if (!string.IsNullOrEmpty(fileName))
						{
							assets.Add (fileName);
							Logs.Assets.Info ("Going to preload asset: " + fileName);
						}
					}
				}
				
				foreach (string assetPath in assets)
				{
				    // The lock is held for one asset at a time, and the 10 ms sleep happens
				    // outside it, giving AddPiece's TryEnter a chance to load a piece between
				    // assets.
				    lock (m_SyncObj)
					{
						m_ContentManager.Load<Texture2D>(assetPath);
						m_NumAssetsLoaded++;
					}
					Thread.Sleep(10);
				}
			}
			catch (Exception e)
			{
				Logs.Assets.Exception(e, "Error preloading assets.");
			}

			// This runs after the try/catch, so a missing file or a failed load still marks
			// loading as done.
			lock(m_SyncObj)
			{
				m_IsDoneLoading = true;
			}
		}
	}
}
