/*
 * Mirrors a Pelrabex.GamePieceQueue as an on-screen list of GamePieceControl sprites, driven
 * entirely by the queue's events. An enqueue creates a control at the front and animates every
 * older, non-dying control 85 units up. A pop finds the matching control, settles any pending move
 * and starts its death; the control is removed once its dying finishes. A clear empties the list
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using SelbeVan.Common;
using SelbeVan.Xna;

namespace PelrabexXna
{
	public class GamePieceQueueControl
	{
		List<GamePieceControl> 	m_PieceControls;
		
		public Pelrabex.GamePieceQueue	GamePieceQueue { get; private set; }
		
		ContentManager			ContentMgr;

		public GamePieceQueueControl()
		{
			m_PieceControls					= new List<GamePieceControl>();
		}
		
		/// <summary>
		/// After this, the list changes only through the three handlers subscribed here.
		/// </summary>
		public void Initialize(Pelrabex.GamePieceQueue queue)
		{			
			GamePieceQueue	= queue;
			
			GamePieceQueue.PieceEnqueued	+= GamePieceQueue_PieceEnqueued;
			GamePieceQueue.PiecePopped		+= GamePieceQueue_PiecePopped;
			GamePieceQueue.PiecesCleared	+= GamePieceQueue_PiecesCleared;
		}

		void GamePieceQueue_PiecesCleared (object sender, EventArgs e)
		{
			m_PieceControls.Clear ();
		}
		
		Vector2	m_ScreenPos;
		public Vector2 ScreenPos
		{
			get
			{
				return	m_ScreenPos;
			}
			set
			{
				m_ScreenPos = value;
			}
		}
		
		/// <summary>
		/// The manager is kept because each enqueued piece loads its content from it, so this must
		/// run before the first PieceEnqueued event.
		/// </summary>
		public void LoadContent(ContentManager content)
		{
			ContentMgr	= content;
		}
		
		public void Update(GameTime gameTime)
		{	
			for (int x = 0; x < m_PieceControls.Count; x++)
			{
				m_PieceControls[x].UpdateSprite (gameTime);
			}
		}
		
		public void DrawQueueDuringSpriteBatch(SpriteBatch batch)
		{
			for (int x = 0; x < m_PieceControls.Count; x++)
			{
				m_PieceControls[x].DrawSpriteDuringSpriteBatch(batch, ScreenPos);
			}
		}
		
		void GamePieceQueue_PiecePopped (object sender, Pelrabex.GamePiecePoppedEventArgs e)
		{
			// Find the control associated with the piece we're popping.
			
			try
			{
				// Single throws when no control, or more than one, matches the popped piece; the
				// catch below then logs the error and the pop has no visible effect.
				var pieceControlEnumerable	= m_PieceControls.Where(p => p.Piece == e.Piece);
				var pieceControl			= pieceControlEnumerable.Single();
				
				// If a move-up is still queued, the piece jumps to that move's starting value and
				// the move is dropped, so the death plays from a fixed spot.
				var anim 					= (Vector2Animation)pieceControl.GetEnqueuedAnimation(AnimPropertyEnum.Position);
				
				if (anim != null)
				{
					pieceControl.Position	= anim.StartingValue;
					pieceControl.DequeueAnimation(AnimPropertyEnum.Position);
				}
				
				// The control stays in the list, and keeps updating and drawing, until its dying
				// finishes and this handler removes it.
				pieceControl.OnPieceDoneDying += pieceCtrl_OnPieceDoneDying;
				pieceControl.DestroyPiece ();
			}
			catch (Exception ex)
			{
				Logs.GameView.Exception (ex, "Error popping piece from game piece queue control.");
			}
		}

		void pieceCtrl_OnPieceDoneDying (object sender, EventArgs e)
		{
			GamePieceControl pieceCtrl	= sender as GamePieceControl;
			m_PieceControls.Remove(pieceCtrl);
		}

		void GamePieceQueue_PieceEnqueued (object sender, Pelrabex.GamePieceEnqueuedEventArgs e)
		{
			GamePieceControl pieceCtrl	= new GamePieceControl(e.Piece);
			pieceCtrl.LoadContent(ContentMgr);			
			
			// Index 0 always holds the newest piece, with older ones after it.
			m_PieceControls.Insert(0, pieceCtrl);
			
			// Move the 'list' up.
			for (int x = 1; x < m_PieceControls.Count; x++)
			{
				// Only move the ones not moving currently.
				if (!m_PieceControls[x].IsDying)
				{
					Vector2 currPos			= m_PieceControls[x].Position;
					Vector2 newPos			= new Vector2(currPos.X, currPos.Y - 85);
	
					
					// If a move is already pending, the new target is measured from that move's
					// end, so quick enqueues stack: a piece already heading to Y = 300 gets a
					// target of 215, not its current Y minus 85.
					IAnimation anim			= m_PieceControls[x].GetEnqueuedAnimation(AnimPropertyEnum.Position);
					
					if (anim != null)
					{
						var posAnim	= anim as Vector2Animation;
						newPos	= new Vector2(posAnim.EndingValue.X, posAnim.EndingValue.Y - 85);
					}
					
					// The new move lasts 500 ms and starts from the current position.
					Vector2Animation animMove	= new Vector2Animation(currPos, newPos, 500, AnimPlayEnum.Once, AnimPropertyEnum.Position);
					m_PieceControls[x].EnqueueAnimation (animMove);
				}
			}
		}
	}
}
