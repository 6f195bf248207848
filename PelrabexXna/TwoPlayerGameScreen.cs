/*
 * A split-screen puzzle screen that runs one TwoPlayerGame engine for two player controls, which
 * subclasses create through OnCreatePlayer. OnLoad must run before update or draw: it initializes
 * the engine, subscribes to its events, and builds both players, the background, the notifier and
 * the dialogs. If anything fails there, the game logs the error and exits. Engine events play
 * sounds, queue notes and pick the end logo, and they set IsGameOver or IsCongratulating, which
 * OnUpdate and OnDraw branch on. A disconnected controller sets a flag for that player and pauses
 * the game, and play resumes only after both flags are cleared through their dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelrabex;
using SelbeVan.Common;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Xna.Particles;

namespace PelrabexXna
{
	public abstract class TwoPlayerGameScreen : PuzzleGameScreenBase
	{
		public override string ScreenName
		{
			get { return "TwoPlayerGameScreen"; }
		}

		public DifficultyLevel Difficulty
		{
			get;
			set;
		}

		public override Pelrabex.IGameEngine GameEngine
		{
			get { return m_PuzzleGame; }
		}

		/// <summary>
		/// Created in the constructor, so GameEngine returns it before OnLoad runs, but it is not
		/// initialized until OnLoad calls InitializeGameEngine.
		/// </summary>
		protected TwoPlayerGame m_PuzzleGame;

		protected LevelBackground m_LevelBackground;
		protected PlayerControlBase m_PlayerControl1;
		protected PlayerControlBase m_PlayerControl2;

		protected NotificationControl m_NotifierControl;

		protected Cue m_LevelSoundCue;

		protected DialogControl m_PausedMenu;

		protected DialogControl m_JoystickDisconnectedPlayer1Menu;
		protected DialogControl m_JoystickDisconnectedPlayer2Menu;

		private InputMapping m_Player1Mapping;
		private InputMapping m_Player2Mapping;

		/// <summary>
		/// Called twice in OnLoad, for the players at index 0 and 1. It must return a control that
		/// is already initialized, because its ShowInfoDlgEvent is subscribed right after the call.
		/// </summary>
		protected abstract PlayerControlBase OnCreatePlayer(Player player, InputMapping mapping);

		public TwoPlayerGameScreen()
		{
			m_PuzzleGame = new TwoPlayerGame();
		}

		/// <summary>
		/// The background is created before the first level loads because OnLevelChanged, which is
		/// subscribed above, writes to it if loading raises LevelChanged. The notifier needs the
		/// engine's note lists, so it is built after the engine is initialized.
		/// </summary>
		protected override void OnLoad()
		{
			base.OnLoad();
			try
			{
				m_ParticleSystems = new List<ParticleSystem>();

				// Difficulty must be set before the screen loads, because it is only read here.
				m_PuzzleGame.InitializeGameEngine(m_RandStream, m_RenderGameFactory, Difficulty);
				m_PuzzleGame.LevelChanged += OnLevelChanged;
				m_PuzzleGame.LevelSetCompleted += OnLevelSetCompleted;
				m_PuzzleGame.StatisticEngine.StatItemAdded += OnStatisticItemAdded;
				m_PuzzleGame.GameEnded += OnGameOver;

				m_Player1Mapping = InputManager.DefaultMapping;
				// Player one, at index 0, uses the default mapping, and player two, at index 1,
				// uses the mapping loaded from config below.
				m_PlayerControl1 = OnCreatePlayer(m_PuzzleGame.Players.ElementAt(0), InputManager.DefaultMapping);
				m_PlayerControl1.ShowInfoDlgEvent += OnShowInfoDlg;

				// Initialize player two. Uses different input mapping than default context to avoid conflicts
				m_Player2Mapping = new InputMapping();
				m_Player2Mapping.LoadFromXml(GameContext.Config.GetResource("DefaultInputMapping2"));
				m_PlayerControl2 = OnCreatePlayer(m_PuzzleGame.Players.ElementAt(1), m_Player2Mapping);
				m_PlayerControl2.ShowInfoDlgEvent += OnShowInfoDlg;

				m_LevelBackground = new TwoPlayerGameLevelBackground();
				m_LevelBackground.InitializeLevelBackground(m_PuzzleGame, m_ContentManager, m_GraphicsDevice, m_Header.ScaledHeight);
				// This is a virtual hook that sets the engine's starting level before loading it,
				// and ResetGame runs after it.
				OnLoadFirstLevel();
				m_PuzzleGame.ResetGame();

				m_NotifierControl = new NotificationControl(m_PuzzleGame.TipNotes, m_PuzzleGame.CongratulationNotes);
				m_NotifierControl.LoadContent(m_ContentManager, m_PuzzleGame);

				// check to see if this menu was loaded before
				if (!UIControlLoader.Contains("TwoPlayerPausedMenu"))
				{
					// The paused menu is built only the first time and then registered, so later
					// loads of this screen reuse the same cached dialog.
					m_PausedMenu = (DialogControl)UIControlLoader.LoadUIControl(GameContext.Resources.GetResource<DialogControlConfig>("TwoPlayerPausedMenu"), bigFont);
					UIControlLoader.AddControl(m_PausedMenu);
				}
				else
				{
					// Because of the "as" cast, this is null if the cached control is not a
					// DialogControl.
					m_PausedMenu = UIControlLoader.GetControl("TwoPlayerPausedMenu") as DialogControl;
				}

				m_JoystickDisconnectedPlayer1Menu = UIControlLoader.GetControl("PlayerOnePlugInJoystickDialog", bigFont, true) as DialogControl;
				m_JoystickDisconnectedPlayer2Menu = UIControlLoader.GetControl("PlayerTwoPlugInJoystickDialog", bigFont, true) as DialogControl;

				LightningBolt.InitLightningBolt(GameContext.GraphicsDevice, GameContext.Content);
				PelrabexGame.Audio.StopGameSounds();
			}
			catch (Exception ex)
			{
				// A failure at any step ends the whole game rather than leaving a half-built
				// screen.
				Logs.GameView.Exception(ex, "Caught exception while loading two player game screen, exiting..");
				PelrabexGame.ExitGame();
			}
		}

		protected override void OnActivated(SwitchScreenEventArgs args)
		{
			base.OnActivated(args);

			// The controller-to-player mapping for both slots is recomputed each time the screen
			// becomes active.
			InputManager.DeterminePlayerIndexMapping(0);
			InputManager.DeterminePlayerIndexMapping(1);
			PelrabexGame.Root.SetPresenceInfo(GamerPresenceMode.CampaignMode);
		}

		private void OnGameOver(object sender, PlayerDiedEventArgs e)
		{
			// The dead player loses, so if player one dies the player two congratulations logo is
			// shown, and the reverse. A dead player that matches neither control gets the generic
			// game-over logo. The logo is loaded before IsGameOver is set so that update and draw
			// find it ready.
			if (e.DeadPlayer == m_PlayerControl1.Player)
			{
				m_GameDoneLogo = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("CongratsPlayerTwo"));
				m_GameDoneLogo.LoadContent(m_ContentManager);
			}
			else if (e.DeadPlayer == m_PlayerControl2.Player)
			{
				m_GameDoneLogo = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("CongratsPlayerOne"));
				m_GameDoneLogo.LoadContent(m_ContentManager);
			}
			else
			{
				m_GameDoneLogo = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("GameOverLogo"));
				m_GameDoneLogo.LoadContent(m_ContentManager);
			}
			IsGameOver = true;

			PelrabexGame.Audio.StopGameSounds();
			PelrabexGame.Audio.PlaySound("Congratulations");
		}

		private void OnStatisticItemAdded(object sender, StatItemAddedEventArgs e)
		{
			// "Group/" items carry a count: above 10 only the big sound plays, 8 to 10 also shows
			// a random congratulation, and 7 or less plays the normal sound. For example, 9 gives
			// a congratulation plus the big sound, and 12 gives only the big sound. Other items
			// match by exact name, and unmatched names do nothing.
			if (e.Item.ItemName.StartsWith("Group/"))
			{
				int count = (int)e.Item.ItemValue;

				if (count > 10)
				{
					PelrabexGame.Audio.PlaySound("PiecesDestroyedBig");
				}
				else if (count > 7)
				{
					m_NotifierControl.ShowRandomCongratulations();
					PelrabexGame.Audio.PlaySound("PiecesDestroyedBig");
				}
				else
				{
					PelrabexGame.Audio.PlaySound("PiecesDestroyedNormal");
				}
			}
			else if (e.Item.ItemName.Equals("PowerUp/BombUsed"))
			{
				m_NotifierControl.QueueNote(new Note("Kaboom!", 150, TimeSpan.FromSeconds(5)));
			}
			else if (e.Item.ItemName.Equals("PowerUp/AirstrikeUsed"))
			{
				m_NotifierControl.QueueNote(new Note("Bombs Away!!", 200, TimeSpan.FromSeconds(5)));
			}
			else if (e.Item.ItemName.Equals("PowerUp/ChompoAppeared"))
			{
				m_NotifierControl.QueueNote(new Note("Watch out! Here comes Chompo!", 250, TimeSpan.FromSeconds(5)));
			}
			else if (e.Item.ItemName.Equals("PenaltyPieceDrop/Medium"))
			{
				PelrabexGame.Audio.PlaySound("PenaltyPieceDropMedium");
			}
			else if (e.Item.ItemName.Equals("PenaltyPieceDrop/Small"))
			{
				PelrabexGame.Audio.PlaySound("PenaltyPieceDropSmall");
			}
		}

		private void OnLevelChanged(object sender, EventArgs e)
		{
			var renderingInfo = m_PuzzleGame.CurrentLevel.RenderingInfo;
			// A level without rendering info keeps the previous background.
			if (renderingInfo != null)
			{
				m_LevelBackground.LoadBackgroud(renderingInfo);
			}

			// The in-game music restarts on every level change.
			m_LevelSoundCue = PelrabexGame.Audio.ReplayInGameMusic();
		}

		/// <summary>
		/// Set only by OnLevelSetCompleted and never reset in this class, so once set, the screen
		/// stays in its end state until it fades out.
		/// </summary>
		public bool IsCongratulating
		{
			get;
			private set;
		}

		public int StartingLevel
		{
			get;
			set;
		}

		/// <summary>
		/// Overrides must still set the engine's StartingLevel before LoadFirstLevel, because the
		/// engine reads it when loading.
		/// </summary>
		protected virtual void OnLoadFirstLevel()
		{
			m_PuzzleGame.StartingLevel = StartingLevel;
			m_PuzzleGame.LoadFirstLevel();
		}

		private void OnLevelSetCompleted(object sender, EventArgs e)
		{
			m_GameDoneLogo = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("CongratulationsLogo"));
			m_GameDoneLogo.LoadContent(m_ContentManager);

			PelrabexGame.Audio.StopGameSounds();
			PelrabexGame.Audio.PlaySound("Congratulations");
			// The flag is set last, after the logo is loaded and the sounds are switched, because
			// OnUpdate and OnDraw use the logo as soon as the flag is true.
			IsCongratulating = true;
		}

		/// <summary>
		/// Set in OnCheckInputConnected and cleared in OnUpdate only when that player's dialog
		/// input returns true.
		/// </summary>
		private bool m_Player1JoystickDisconnected = false;
		private bool m_Player2JoystickDisconnected = false;

		protected override bool CanResumeGame
		{
			get
			{
				// Resuming is blocked while either player's controller is still marked
				// disconnected.
				return !m_Player1JoystickDisconnected && !m_Player2JoystickDisconnected;
			}
		}

		protected override void OnCheckInputConnected()
		{
			// Each controller is checked on its own, so if both drop in the same check,
			// PauseCurrentGame is called twice.
			if (ShouldCheckForJoystickDisconnected && m_JoyStickRequired)
			{
				// Check to see if joystick has been disconnected
				if (InputManager.CheckPlayerJoystickConnected(0) == false)
				{
					m_Player1JoystickDisconnected = true;
					PauseCurrentGame();
				}
				if (InputManager.CheckPlayerJoystickConnected(1) == false)
				{
					m_Player2JoystickDisconnected = true;
					PauseCurrentGame();
				}
			}
		}

		/// <summary>
		/// The branches are checked in order: controller-disconnect handling comes first, then
		/// normal play, then the end screens. Only one branch runs per frame.
		/// </summary>
		public override void OnUpdate(GameTime gameTime)
		{
			base.OnUpdate(gameTime);

			if (m_Player1JoystickDisconnected || m_Player2JoystickDisconnected)
			{
				// While the game waits for a controller, the reset action still opens the paused
				// screen, and returning skips the dialog updates for this frame.
				if (InputManager.MenuMapping.IsSwitchInputActive(InputActions.ResetGame))
				{
					SwitchToPausedScreen();
					return;
				}

				if (m_Player1JoystickDisconnected)
				{
					// The mapping is recomputed every frame while the dialog is up.
					InputManager.DeterminePlayerIndexMapping(0);

					if (m_JoystickDisconnectedPlayer1Menu.HandleDialogInput())
					{
						m_Player1JoystickDisconnected = false;

						// Clearing one player leaves the game paused if the other is still
						// disconnected, and the game resumes only when both flags are false.
						if (m_Player2JoystickDisconnected == false)
						{
							ResumeCurrentGame();
						}
					}

					m_JoystickDisconnectedPlayer1Menu.Update(gameTime);
				}

				if (m_Player2JoystickDisconnected)
				{
					InputManager.DeterminePlayerIndexMapping(1);

					if (m_JoystickDisconnectedPlayer2Menu.HandleDialogInput())
					{
						m_Player2JoystickDisconnected = false;

						if (m_Player1JoystickDisconnected == false)
						{
							ResumeCurrentGame();
						}
					}

					m_JoystickDisconnectedPlayer2Menu.Update(gameTime);
				}
			}
			else if (IsGameOver == false && IsFading == false && IsCongratulating == false)
			{
				// The info dialog, the countdown and live play exclude each other, so the engine
				// does not advance while either of the first two is active.
				if (m_InfoDlg != null)
				{
					m_InfoDlg.Update(gameTime);
					if (InputManager.MenuMapping.IsSwitchInputActive(InputActions.PrimaryAction))
					{
						DismissInfoDialog();
					}
				}
				else if (m_CountdownControl.IsActive)
				{
					m_CountdownControl.Update(gameTime);
				}
				else
				{
					// The engine advances by the frame's elapsed time before either player reads
					// input.
					m_PuzzleGame.UpdateGameEngine(gameTime.ElapsedGameTime);

					m_PlayerControl1.UpdatePlayer(InputManager.PlayerOne, gameTime);
					m_PlayerControl2.UpdatePlayer(InputManager.PlayerTwo, gameTime);

					// The background animates unless both players have time stopped.
					if (m_PlayerControl1.IsTimeStopped == false || m_PlayerControl2.IsTimeStopped == false)
					{
						m_LevelBackground.Update(gameTime);
					}

					m_NotifierControl.Update(gameTime);
					m_Footer.UpdateSprite(gameTime);
					m_Header.UpdateSprite(gameTime);
				}

				// The pause check runs after whichever of the three sub-branches ran this frame.
				if (InputManager.MenuMapping.IsSwitchInputActive(InputActions.ResetGame))
				{
					SwitchToPausedScreen();
					return;
				}
			}
			else if (IsCongratulating || IsGameOver)
			{
				// The primary action starts the fade only once. While the fade runs, this branch
				// keeps updating the logo and background, and when the fade finishes,
				// OnFadeDownAnimationDone switches to the title screen.
				if (IsFading == false && InputManager.MenuMapping.IsSwitchInputActive(InputActions.PrimaryAction))
				{
					StartFadeDown();
					return;
				}

				m_GameDoneLogo.UpdateSprite(gameTime);
				m_GameOverBackground.UpdateSprite(gameTime);
			}
		}

		protected override void OnFadeDownAnimationDone(object sender, EventArgs e)
		{
			base.OnFadeDownAnimationDone(sender, e);
			SwitchToScreen("TitleScreen");
		}

		protected override void SwitchToPausedScreen()
		{
			// The paused screen shows this screen's own two-player paused menu.
			SwitchToScreen(new ShowMenuSwitchScreenEventArgs("PausedScreen", m_PausedMenu));
		}

		public override void OnDraw()
		{
			base.OnDraw();

			// Create a scale matrix for sprite batches to scale sprites.
			Matrix scale = Matrix.CreateScale(m_ScaleFactor);

			// Draw the constant element of the level: e.g., the background
			m_LevelBackground.Draw(scale);

			// Draw the sprites and textures by passing the scale matrix into the sprite batch
			spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, scale);

			m_Footer.DrawSpriteDuringSpriteBatch(spriteBatch);
			m_Header.DrawSpriteDuringSpriteBatch(spriteBatch);

			// The scores and level name are placed in unscaled layout coordinates, and the batch
			// matrix scales them to the screen.
			spriteBatch.DrawString(spriteFont, string.Format("Player 1: {0}", m_PuzzleGame.Players.ElementAt(0).PointTotal), new Vector2(1535, 64), Color.Yellow, 0f, Vector2.Zero, 0.9f, SpriteEffects.None, 0f);
			spriteBatch.DrawString(spriteFont, string.Format("Player 2: {0}", m_PuzzleGame.Players.ElementAt(1).PointTotal), new Vector2(1535, 100), Color.Yellow, 0f, Vector2.Zero, 0.9f, SpriteEffects.None, 0f);

			spriteBatch.DrawString(spriteFont, string.Format("{0}", m_PuzzleGame.CurrentLevel.LevelName), new Vector2(135, 75), Color.Yellow, 0f, Vector2.Zero, 1.15f, SpriteEffects.None, 0f);

			m_NotifierControl.Draw(spriteBatch);

			spriteBatch.End();

			// Each board is scaled non-uniformly, 0.65 across and 0.85 down times the scale
			// factor, and then translated. Because the scale comes first, the offsets 196,160 and
			// 724,160 are in screen pixels and are not scaled.
			Matrix playerOneDisplayPosScale = Matrix.Multiply(Matrix.CreateScale((m_ScaleFactor * 0.65f), (m_ScaleFactor * 0.85f), 1f), Matrix.CreateTranslation(196f, 160f, 0f));
			m_PlayerControl1.DrawPlayerControl(playerOneDisplayPosScale);

			Matrix playerTwoDisplayPosScale = Matrix.Multiply(Matrix.CreateScale((m_ScaleFactor * 0.65f), (m_ScaleFactor * 0.85f), 1f), Matrix.CreateTranslation(724f, 160f, 0f));
			m_PlayerControl2.DrawPlayerControl(playerTwoDisplayPosScale);

			if (m_CountdownControl.IsActive)
			{
				// Here the order is reversed: translation comes before scale, so the offset
				// 562,210 is in layout units and gets scaled along with the countdown.
				spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, Matrix.Multiply(Matrix.CreateTranslation(562f, 210, 0f), scale));
				m_CountdownControl.DrawDuringSpriteBatch(spriteBatch);
				spriteBatch.End();
			}

			if (m_InfoDlg != null)
			{
				// The info dialog uses player two's board transform whichever player raised it.
				spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, playerTwoDisplayPosScale);
				m_InfoDlg.DrawDuringSpriteBatch(spriteBatch);
				spriteBatch.End();
			}

			if (IsGameOver || IsCongratulating)
			{
				// The end overlay is drawn after both boards so that it covers them.
				spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, scale);
				m_GameOverBackground.DrawSpriteDuringSpriteBatch(spriteBatch);
				m_GameDoneLogo.DrawSpriteDuringSpriteBatch(spriteBatch);

				spriteBatch.End();
			}

			// Each disconnect dialog is drawn over its own player's board.
			if (m_Player1JoystickDisconnected)
			{
				spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, playerOneDisplayPosScale);
				m_JoystickDisconnectedPlayer1Menu.DrawDuringSpriteBatch(spriteBatch);
				spriteBatch.End();
			}

			if (m_Player2JoystickDisconnected)
			{
				spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, playerTwoDisplayPosScale);
				m_JoystickDisconnectedPlayer2Menu.DrawDuringSpriteBatch(spriteBatch);
				spriteBatch.End();
			}

			if (IsFading)
			{
				spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, scale);
				// The fade sprite is drawn last so it darkens everything drawn before it.
				m_BlackSprite.DrawSpriteDuringSpriteBatch(spriteBatch);
				spriteBatch.End();
			}
		}
	}
}
