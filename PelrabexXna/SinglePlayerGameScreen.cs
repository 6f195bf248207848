using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pelrabex;
using SelbeVan.Common;
using SelbeVan.Xna;
using SelbeVan.Xna.Particles;
using SelbeVan.Xna.Input;

namespace PelrabexXna
{
    /// <summary>
    /// Single Player game screen
    /// NOTE: it is assumed that a single game control is always the 0th
    /// game control in the array (since this is the single player game screen!)
    /// </summary>
    public abstract class SinglePlayerGameScreen : PuzzleGameScreenBase
    {
        /// <summary>
        /// Identifier for this Screen
        /// </summary>
        public override string ScreenName
        {
            get 
            { 
                return "SinglePlayerGameScreen";
            }
        }

        /// <summary>
        /// a pointer to the render puzzle game (a collection of render levels)
        /// </summary>
        protected SinglePlayerGame m_PuzzleGame;

        /// <summary>
        /// a control for displaying the gameplay level background
        /// </summary>
        protected LevelBackground m_LevelBackground;

        /// <summary>
        /// a control for displaying and manipulating the gameboard and score and accessing stats and power ups
        /// </summary>
        protected PlayerControlBase m_PlayerControl;

        /// <summary>
        /// population control notification
        /// </summary>
        protected NotificationControl m_NotifierControl;

        /// <summary>
        /// Determines the difficulty of the game
        /// </summary>
        public DifficultyLevel Difficulty { get; set; }

        /// <summary>
        /// A cue for the current music for that level 
        /// </summary>
        protected Cue m_LevelSoundCue;

        /// <summary>
        /// A dialog control for use when we switch to a paused screen
        /// </summary>
        protected DialogControl m_PausedMenu;

        /// <summary>
        /// The sprite loaded when the level set is completed
        /// </summary>
        protected ISprite m_CongratsSprite;

        /// <summary>
        /// A flag to indicate a joystick has been disconnected
        /// </summary>
        private bool m_JoystickDisconnected;

        /// <summary>
        /// A dialog control for use when a joystick is disconnected
        /// </summary>
        private DialogControl m_JoystickDisconnectedMenu;

        /// <summary>
        /// Creates the player control
        /// </summary>
        protected abstract void OnCreatePlayer();

        #region Pausing

        /// <summary>
        /// Retrieve a pointer to the game renderers (levels)
        /// </summary>
        public override IGameEngine GameEngine 
        { 
            get
            {
                return this.m_PuzzleGame;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SinglePlayerGameScreen()
            : base()
        {
            // Created here rather than in OnLoad so GameEngine is non-null even before the screen
            // loads.
            this.m_PuzzleGame           = new SinglePlayerGame();
            this.m_JoystickDisconnected = false;
        }

        /// <summary>
        /// Called when this screen is unloading
        /// </summary>
        protected override void OnUnload()
        {
            // Assumes OnLoad reached the subscription below; this detaches it so the dialog no
            // longer calls back into an unloaded screen.
            this.m_JoystickDisconnectedMenu.ItemSelected -= this.m_JoystickDisconnectedMenu_ItemSelected;
            base.OnUnload();
        }

        /// <summary>
        /// Called when this screen is loaded
        /// </summary>
        protected override void OnLoad()
        {
            // Let the base implementation setup and then load us
            base.OnLoad();

            try
            {
                // Every load step is inside the try. Any exception is logged and the whole game
                // exits instead of leaving a half-built screen.
                this.m_ParticleSystems = new List<ParticleSystem>();

                // setup the game engine / initial user console
                this.m_PuzzleGame.InitializeGameEngine(this.m_RandStream, this.m_RenderGameFactory, this.Difficulty);

                // Setup the event handler for eventing from the game engine
                this.m_PuzzleGame.LevelChanged += new EventHandler<EventArgs>( this.OnLevelChanged );
                // The engine must be initialized first, because StatisticEngine and the events are
                // read from it.
                this.m_PuzzleGame.LevelSetCompleted += new EventHandler<EventArgs>( this.OnLevelSetCompleted );
                this.m_PuzzleGame.StatisticEngine.StatItemAdded += new EventHandler<StatItemAddedEventArgs>( this.OnStatisticItemAdded );

                // setup the game over event
                this.m_PuzzleGame.GameEnded += new EventHandler<PlayerDiedEventArgs>(this.OnGameOver);

                // setup the pausedMenu
                this.OnCreatePauseMenu();

                // Created during load so OnUpdate and OnDraw can use it without a null check once
                // m_JoystickDisconnected is set.
                this.m_JoystickDisconnectedMenu = UIControlLoader.GetControl("PlayerOnePlugInJoystickDialog", this.bigFont, true) as DialogControl;
                this.m_JoystickDisconnectedMenu.ItemSelected += this.m_JoystickDisconnectedMenu_ItemSelected;

                // setup the player
                this.OnCreatePlayer();

                // OnCreatePlayer must assign m_PlayerControl before this line, or the subscription
                // throws.
                this.m_PlayerControl.ShowInfoDlgEvent += new EventHandler<ShowInfoDlgEventArgs>( OnShowInfoDlg );

                // setup the level background
                this.m_LevelBackground = new SinglePlayerGameLevelBackground();
                // The background must exist before any level loads, because OnLevelChanged calls
                // LoadBackgroud on it.
                m_LevelBackground.InitializeLevelBackground( m_PuzzleGame, m_ContentManager, m_GraphicsDevice, this.m_Header.ScaledHeight );

                // load the first level
                OnLoadFirstLevel();

                // reset the game back to the beginning
                this.m_PuzzleGame.ResetGame();

                // Load the notification control
                this.m_NotifierControl = new NotificationControl( this.m_PuzzleGame.TipNotes, this.m_PuzzleGame.CongratulationNotes );
                // Notes are only shown through m_NotifierControl, so it is loaded here after
                // ResetGame and before the first update.
                this.m_NotifierControl.LoadContent( this.m_ContentManager, this.m_PuzzleGame );

                LightningBolt.InitLightningBolt( GameContext.GraphicsDevice, GameContext.Content );
                PelrabexGame.Audio.StopGameSounds();
                // The in-game timer restarts at zero on every load.
                this.m_TimeInGame = TimeSpan.Zero;
                this.timePrintDelay = 0;
            }
            catch (Exception e)
            {
                Logs.GameView.Exception(e, "Caught exception while loading single player game screen, exiting...");
                PelrabexGame.ExitGame();
            }
        }

        /// <summary>
        /// Create the pause menu
        /// </summary>
        protected virtual void OnCreatePauseMenu()
        {
            // setup the pausedMenu
            this.m_PausedMenu = UIControlLoader.GetControl( "SinglePlayerPausedMenu", this.bigFont, true ) as DialogControl;
        }

        /// <summary>
        /// loads the first level in the list
        /// this is a function so that we can override it in test harness
        /// </summary>
        protected virtual void OnLoadFirstLevel()
        {
            this.m_PuzzleGame.LoadFirstLevel();
        }

        #endregion

        #region Screen Implementation

        protected override void OnActivated(SwitchScreenEventArgs args)
        {
            base.OnActivated(args);

            // Maps input to player one each time the screen becomes active.
            InputManager.DeterminePlayerIndexMapping( (int) PlayerIndex.One );

            // set the rich presence info
            PelrabexGame.Root.SetPresenceInfo( GamerPresenceMode.SinglePlayer );
            if ( ( this.m_PuzzleGame != null ) && ( this.m_PuzzleGame.IsInTrainingMode ) )
            {
                // In training mode this overrides the presence set just above.
                PelrabexGame.Root.SetPresenceInfo( (GamerPresenceMode) 16 );
            }
        }

        private void m_JoystickDisconnectedMenu_ItemSelected(object sender, EventArgs e)
        {
            // Selecting an item in the dialog clears the flag, just as a handled dialog input does
            // in OnUpdate.
            this.m_JoystickDisconnected = false;
        }

        private void OnGameOver( object sender, PlayerDiedEventArgs e )
        {
            // The logo is created and loaded before IsGameOver is set, because OnUpdate and OnDraw
            // use m_GameDoneLogo as soon as that flag is true.
            this.m_GameDoneLogo = SpriteLoader.CreateSprite( GameContext.Resources.GetResource<Animatable2DConfig>( "GameOverLogo" ) );
            m_GameDoneLogo.LoadContent( m_ContentManager );
            this.IsGameOver = true;

            PelrabexGame.Audio.StopGameSounds();
            PelrabexGame.Audio.PlaySound( "GameOver" );
        }

        #endregion

        #region PuzzleGameScreenBase Implementation

        private void OnStatisticItemAdded(object sender, StatItemAddedEventArgs e)
        {
            // Group sizes map to feedback as follows: 11 or more plays the big sound only; 8 to 10
            // plays the big sound and shows a congratulation; 7 or less plays the normal sound.
            // For example, 9 pieces congratulates and 12 does not.
            if (e.Item.ItemName.StartsWith( @"Group/" ) ) 
            {
                // get the size
                int groupSize = (int) e.Item.ItemValue;

                // is it huge?
                if ( groupSize > 10 )
                {
                    PelrabexGame.Audio.PlaySound( "PiecesDestroyedBig" );
                    return;
                }

                if ( groupSize > 7 )
                {
                    this.m_NotifierControl.ShowRandomCongratulations();
                    PelrabexGame.Audio.PlaySound( "PiecesDestroyedBig" );
                    return;
                }
                else
                {
                    PelrabexGame.Audio.PlaySound( "PiecesDestroyedNormal" );
                    return;
                }
            }

            // Item names are matched exactly. Any name not listed here, and not starting with
            // "Group/", is ignored.
            if (e.Item.ItemName.Equals(@"PowerUp/BombUsed"))
            {
                this.m_NotifierControl.QueueNote( new Note( "Kaboom!", 150, TimeSpan.FromSeconds( 5 ) ) );
                return;
            }

            if (e.Item.ItemName.Equals(@"PowerUp/AirstrikeUsed"))
            {
                this.m_NotifierControl.QueueNote( new Note( "Bombs Away!!", 200, TimeSpan.FromSeconds( 5 ) ) );
                return;
            }

            if (e.Item.ItemName.Equals(@"PowerUp/ChompoAppeared"))
            {
                this.m_NotifierControl.QueueNote( new Note( "Watch out! Here comes Chompo!", 250, TimeSpan.FromSeconds( 5 ) ) );
                return;
            }
        }

        private void OnLevelChanged(object sender, EventArgs e)
        {
            // Set the background
            RenderingInfoConfig renderInfo = m_PuzzleGame.CurrentLevel.RenderingInfo;
            // A level with no RenderingInfo keeps the previous background. Music is restarted on
            // every level change either way.
            if (null != renderInfo)
            {
                m_LevelBackground.LoadBackgroud( renderInfo );
            }

            m_LevelSoundCue = PelrabexGame.Audio.ReplayInGameMusic();
        }

        public bool IsCongratulating { get; private set; }

        private void OnLevelSetCompleted(object sender, EventArgs e)
        {
            // As in OnGameOver, the logo is ready before IsCongratulating turns on and gameplay
            // updates stop.
            this.m_GameDoneLogo = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("CongratulationsLogo"));
            m_GameDoneLogo.LoadContent(m_ContentManager);

            PelrabexGame.Audio.StopGameSounds();
            PelrabexGame.Audio.PlaySound("Congratulations");
            this.IsCongratulating = true;
        }

        /// <summary>
        /// Determine if we can resume playing the game
        /// based on outstanding dialogs
        /// </summary>
        protected override bool CanResumeGame
        {
            get
            {
                // Resuming is blocked while the joystick dialog is up; only the dialog can clear
                // the flag.
                return (!this.m_JoystickDisconnected );
            }
        }

        /// <summary>
        /// Check to see if we need to pause if a controller is unplugged
        /// </summary>
        protected override void OnCheckInputConnected()
        {
            // Runs only when the joystick is required and the base allows the check. The game
            // pauses and the dialog then takes over OnUpdate.
            if ( this.ShouldCheckForJoystickDisconnected && m_JoyStickRequired
            &&   ! InputManager.CheckPlayerJoystickConnected( (int) PlayerIndex.One ) )
            {
                this.m_JoystickDisconnected = true;

                // pause the game
                this.PauseCurrentGame();
            }
        }

        private TimeSpan m_TimeInGame;
        private int timePrintDelay;

        /// <summary>
        /// Update the game state and respond to inputs
        /// </summary>
        public override void OnUpdate(GameTime gameTime)
        {
            base.OnUpdate( gameTime );

            // see if we should display the paused dialog
            if ( this.m_JoystickDisconnected )
            {
                // NOTE: hack until integrate with entire navigation hierarchy
                InputManager.DeterminePlayerIndexMapping( (int)PlayerIndex.One );

                // update the menu
                if (m_JoystickDisconnectedMenu.HandleDialogInput())
                {
                    // On a handled dialog input the flag is cleared and the game resumes. Until
                    // then the early return freezes the engine, statistics and background.
                    this.m_JoystickDisconnected = false;
                    this.ResumeCurrentGame();
                }

                m_JoystickDisconnectedMenu.Update(gameTime);
                return;
            }

            // Gameplay runs only while the game is not over, not fading and not congratulating.
            // The end states are handled by the branch below.
            if ( ! this.IsGameOver && ! this.IsFading && ! this.IsCongratulating )
            {
                // handle info dialog
                if ( this.m_InfoDlg != null )
                {
                    // Priority is info dialog, then countdown, then live play. While either
                    // overlay is active the engine does not advance.
                    this.m_InfoDlg.Update( gameTime );

                    if ( InputManager.MenuMapping.IsSwitchInputActive( InputActions.SecondaryAction ) )
                    {
                        DismissInfoDialog();
                    }
                }
                // see if we're in a countdown
                else if ( this.m_CountdownControl.IsActive )
                {
                    this.m_CountdownControl.Update( gameTime );
                }
                else
                {
                    // update the state
                    this.m_PuzzleGame.UpdateGameEngine(gameTime.ElapsedGameTime);

                    // update the interactive query system
                    this.m_PuzzleGame.StatisticEngine.UpdateStatisticalQueries( gameTime.ElapsedGameTime );

                    // update player one's console
                    this.m_PlayerControl.UpdatePlayer( InputManager.PlayerOne, gameTime );

                    // The background stands still while the player's time is stopped.
                    if (!m_PlayerControl.IsTimeStopped)
                    {
                        this.m_LevelBackground.Update(gameTime);
                    }

                    // handle the messages
                    m_NotifierControl.Update(gameTime);

                    // update the header and footer
                    this.m_Footer.UpdateSprite(gameTime);
                    this.m_Header.UpdateSprite(gameTime);
                }

                // check to see if we're pausing the game
                if ( this.OnCheckingForPause() )
                {
                    return;
                }
            }
            else if ( this.IsCongratulating || this.IsGameOver )
            {
                // if we're done congratulating or the game is over, continue to high score
                if ( ! this.IsFading && InputManager.MenuMapping.IsSwitchInputActive( InputActions.SecondaryAction ) )
                {
                    // The !IsFading test keeps the fade from restarting. The screen change happens
                    // in OnFadeDownAnimationDone.
                    this.StartFadeDown(); // this causes us to switch to exit the screen, eventually
                    return;
                }

                // Update the game over sprite
                this.m_GameDoneLogo.UpdateSprite( gameTime );

                // continue showing the background and the highscores until complete
                this.m_GameOverBackground.UpdateSprite( gameTime );
            }
        }

        /// <summary>
        /// Subclasses call this from OnUpdate to determine if they should
        /// show the paused dialog
        /// </summary>
        protected virtual bool OnCheckingForPause()
        {
            // see if pause was pressed
            if ( InputManager.MenuMapping.IsSwitchInputActive( InputActions.ShowOptions ) )
            {
                this.SwitchToPausedScreen();
                return true;
            }

            // we haven't shown the paused dialog
            return false;
        }

        /// <summary>
        /// After the fade, the next screen is chosen as follows: training goes to the title; an
        /// unranked score goes to the title, or to the win screen after a completed set; a ranked
        /// score is added and goes to the win or top-scores screen.
        /// </summary>
        protected override void OnFadeDownAnimationDone( object sender, EventArgs e )
        {
            base.OnFadeDownAnimationDone( sender, e );

            if ( IsGameOver || IsCongratulating )
            {
                if ( !m_PuzzleGame.IsInTrainingMode )
                {
                    int        playerScore = m_PuzzleGame.Players.ElementAt( 0 ).PointTotal;
                    int        scoreRank   = TopScoreManager.Root.TopScoreRank(playerScore);

                    // if player has not made it in the highscores, just go to title screen
                    if ( scoreRank == -1 )
                    {
                        if ( IsGameOver )
                        {
                            this.SwitchToScreen( "TitleScreen" );
                        }

                        if ( IsCongratulating )
                        {
                            this.SwitchToScreen( "YouWinScreen" );
                        }
                    }
                    // else go to hi-scores, to put the user's initials in
                    else
                    {
                        // Placeholder name used when no gamer is signed in. It is also kept if the
                        // gamertag lookup throws, so the score is still recorded.
                        string p1Name = "__________";

                        try
                        {
                            if (SignedInGamer.SignedInGamers.Count > 0)
                            {
                                p1Name = SignedInGamer.SignedInGamers[InputManager.PlayerOne].Gamertag;
                            }
                        }
                        catch ( Exception e2 )
                        {
                            Logs.GameView.Exception( e2, "Caught exception while setting player name for high score." );
                        }

                        ScoreInfo newScore = TopScoreManager.Root.AddScore( p1Name, playerScore );

                        if ( IsCongratulating )
                        {
                            // transition to the "you win"  screen
                            this.SwitchToScreen( new NewHighscoreEventArgs( "YouWinScreen", newScore ) );
                        }
                        else
                        {
                            // transition to the score screen
                            this.SwitchToScreen( new NewHighscoreEventArgs( "TopScoresScreen", newScore ) );
                        }
                    }
                }
                else
                {
                    // training games don't rank
                    this.SwitchToScreen( "TitleScreen" );
                }
            }
        }

        /// <summary>
        /// causes the game to switch to the paused screen
        /// </summary>
        protected override void SwitchToPausedScreen()
        {
            this.SwitchToScreen( new ShowMenuSwitchScreenEventArgs("PausedScreen", this.m_PausedMenu ) );
        }

        #endregion

        #region IDrawable Implementation

        /// <summary>
        /// Draws our gameraph to the screen
        /// </summary>
        public override void OnDraw()
        {
            // Layers are drawn back to front: background, header and footer, player console,
            // overlays, end logo, joystick dialog, and the black fade last so it covers
            // everything.
            base.OnDraw();

            // setup scaled spritebatching
            Matrix matrix = Matrix.CreateScale(m_ScaleFactor);

            // draw background
            m_LevelBackground.Draw(matrix);

            // draw header / footer
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, matrix);
            this.m_Footer.DrawSpriteDuringSpriteBatch( this.spriteBatch );
            this.m_Header.DrawSpriteDuringSpriteBatch( this.spriteBatch );
            // Header, footer, rank text, banner and notes share one batch, all in scaled design
            // coordinates.
            this.DrawNextRankText();

            // draw the banner
            spriteBatch.DrawString(spriteFont, string.Format("Points: {0}", m_PuzzleGame.Players.ElementAt(0).PointTotal), new Vector2(1535, 97), Color.Yellow, 0, Vector2.Zero, 0.94f, SpriteEffects.None, 0);
            spriteBatch.DrawString(spriteFont, string.Format("{0}", m_PuzzleGame.CurrentLevel.LevelName), new Vector2(135, 75), Color.Yellow, 0, Vector2.Zero, 1.15f, SpriteEffects.None, 0);

            m_NotifierControl.Draw(spriteBatch);

            // done with the background
            spriteBatch.End();

            // setup player console 1, which is translated to right spot in window, then scaled as a whole later
            Matrix playerMatrix = Matrix.Multiply(Matrix.CreateTranslation(562, 210, 0), Matrix.CreateScale(m_ScaleFactor, m_ScaleFactor * 0.95f, 1.00f));

            // Draw player 1's console
            m_PlayerControl.DrawPlayerControl(playerMatrix);

            // draw the status dialog
            if ( this.m_InfoDlg != null )
            {
                // Uses playerMatrix so the dialog lines up with the player console.
                this.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, playerMatrix );
                m_InfoDlg.DrawDuringSpriteBatch( this.spriteBatch );
                this.spriteBatch.End();                
            }

            // draw the countdown
            if ( m_CountdownControl.IsActive )
            {
                this.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, playerMatrix );
                m_CountdownControl.DrawDuringSpriteBatch( this.spriteBatch );
                this.spriteBatch.End();
            }

            // Draw the gameover sprite (a sprite that has transparency around the edges)
            if (this.IsGameOver || this.IsCongratulating)
            {
                // Draw the game over sprite 
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, matrix);

                this.m_GameOverBackground.DrawSpriteDuringSpriteBatch( this.spriteBatch );
                this.m_GameDoneLogo.DrawSpriteDuringSpriteBatch( this.spriteBatch );
                spriteBatch.End();
            }

            // Draw the joystick disconnected dialog
            if (this.m_JoystickDisconnected)
            {
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, playerMatrix);
                this.m_JoystickDisconnectedMenu.DrawDuringSpriteBatch(spriteBatch);
                spriteBatch.End();
            }

            // fade in / out effect
            if (this.IsFading)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, matrix);
                this.m_BlackSprite.DrawSpriteDuringSpriteBatch(spriteBatch);
                spriteBatch.End();
            }
        }

        #endregion

        /// <summary>
        /// A rank of -1 means the score would not place, so the lowest top score is shown as the
        /// target. A rank above 0 shows the score at index rank-1, the entry just ahead; for
        /// example, rank 3 shows TopScores element 2. Rank 0 shows the player's own total as top
        /// score.
        /// </summary>
        private void DrawNextRankText()
        {
            float scale = 0.75f;

            Vector2 textPosition = new Vector2( 1535, 64 );

            if ( !m_PuzzleGame.IsInTrainingMode )
            {
                int playerScore = m_PuzzleGame.Players.ElementAt(0).PointTotal;
                int scoreRank = TopScoreManager.Root.TopScoreRank( playerScore );

                if (scoreRank == -1)
                {
                    spriteBatch.DrawString( spriteFont, string.Format( "To Rank Get: {0}", TopScoreManager.Root.GetLowestScore() ), textPosition, Color.Yellow, 0, Vector2.Zero, scale, SpriteEffects.None, 0 );
                }
                else if (scoreRank > 0)
                {
                    spriteBatch.DrawString( spriteFont, string.Format( "Next Rank {0}: {1}", scoreRank, (TopScoreManager.Root.TopScores.ElementAt( scoreRank - 1 )).PlayerScore ), textPosition, Color.Yellow, 0, Vector2.Zero, scale, SpriteEffects.None, 0 );
                }
                else
                {
                    spriteBatch.DrawString( spriteFont, string.Format( "Top Score: {0}", m_PuzzleGame.Players.ElementAt(0).PointTotal ), textPosition, Color.Yellow, 0, Vector2.Zero, scale, SpriteEffects.None, 0 );                  
                }
            }
            else
            {
                spriteBatch.DrawString( spriteFont, string.Format( "Can't Rank In Training" ), textPosition, Color.Yellow, 0, Vector2.Zero, scale, SpriteEffects.None, 0 );
            }
        }
    }

    /// <summary>
    /// A version that has a human controlled player
    /// </summary>
    public class SingleHumanPlayerGameScreen : SinglePlayerGameScreen
    {
        /// <summary>
        /// The console is bound to the engine's first player, matching the single-player assumption
        /// in the class summary.
        /// </summary>
        protected override void OnCreatePlayer()
        {
            HumanPlayerControl playerControl = new HumanPlayerControl();

            // NOTE: we are referencing the "Default keyboard mapping" here even though this is the single human player game..
            playerControl.InitializePlayerControl( this.m_GraphicsDevice, this.m_ContentManager, this.spriteBatch, this.spriteFont, ( this.m_PuzzleGame.Players.ElementAt( 0 ) ), this.m_PuzzleGame, InputManager.DefaultMapping );
            this.m_PlayerControl = playerControl;
        }
    }
}
