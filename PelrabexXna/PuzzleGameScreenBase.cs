using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Pelrabex;
using SelbeVan.Common;
using SelbeVan.Xna;
using SelbeVan.Xna.Particles;
using SelbeVan.Xna.Input;

namespace PelrabexXna
{
    /// <summary>
    /// Base class for all games. This class provides the base implementation
    /// to update the game engine reacting to player inputs and updating the
    /// graphical rendering
    /// </summary>
    public abstract class PuzzleGameScreenBase : GameScreenBase
    {
        /// <summary>
        /// a factory that provides the game engine with graphic objects (sprites)
        /// in the context of the XNA environment
        /// </summary>
        protected XnaRenderGameFactory  m_RenderGameFactory;
        
        /// <summary>
        /// the XNA batch draw manager
        /// </summary>
        protected SpriteBatch           spriteBatch;

        /// <summary>
        /// the sprite font for drawing non-interactable text such as the
        /// score text
        /// </summary>
        protected SpriteFont            spriteFont;

        /// <summary>
        /// a larger font for drawing interactable menus
        /// </summary>
        protected SpriteFont bigFont;

        /// <summary>
        /// the header sprite (drawn at top of the screen)
        /// </summary>
        protected ISprite m_Header;

        /// <summary>
        /// the footer sprite (drawn at the bottom of the screen)
        /// </summary>
        protected ISprite m_Footer;

        /// <summary>
        /// the sprite drawn when the game ends in GameOver
        /// </summary>
        protected ISprite m_GameDoneLogo;

        /// <summary>
        /// a sprite drawn behind the m_GameDoneLogo sprite
        /// </summary>
        protected ISprite m_GameOverBackground;

        protected List<ParticleSystem> m_ParticleSystems;
        protected CountdownControl m_CountdownControl;

        // random stream seed
        protected int   m_RandomNumStreamSeed;

        /// <summary>
        /// a pointer to the informational dialog (shown during game level
        /// changes, etc's.)
        /// </summary>
        protected InfoDialog m_InfoDlg;

        /// <summary>
        /// Retrieve a pointer to the game engine base
        /// </summary>
        public abstract IGameEngine       GameEngine 
        { 
            get; 
        }

        /// <summary>
        /// Determine if we can resume playing the game
        /// </summary>
        protected abstract bool CanResumeGame
        {
            get;
        }

        /// <summary>
        /// causes the game to switch to the paused screen
        /// </summary>
        protected abstract void SwitchToPausedScreen();

        /// <summary>
        /// Whether the game has ended in GameOver
        /// </summary>
        public bool IsGameOver
        {
            get;
            protected set;
        }

        /// <summary>
        /// a flag that determines whether a joystick is required for the
        /// puzzle game to run
        /// </summary>
        protected bool m_JoyStickRequired = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public PuzzleGameScreenBase()
            : base()
        {
            this.m_RenderGameFactory = new XnaRenderGameFactory();
        }

        /// <summary>
        /// Called when the resource should be loaded, after the graphics device
        /// had been reset.
        /// </summary>
        protected override void OnLoad()
        {
            // Resets the reference start so times measured from it begin at this load rather than
            // at an earlier screen.
            TimeSystem.ReferenceStartingTimeUtc = TimeSystem.UtcNow;

            base.OnLoad();

            // Any failure while loading is logged and exits the game. Fields assigned after the
            // failing step stay null.
            try
            {
                // get requirements for loading

                m_JoyStickRequired = XmlHelpers.GetBoolAttribute( GameContext.Config.GetResource( "RequireJoystick" ), "value" );

                // load the fonts
                this.spriteBatch = new SpriteBatch(this.m_GraphicsDevice);
                this.spriteFont  = this.m_ContentManager.Load<SpriteFont>("MenuFont");
                this.bigFont     = this.m_ContentManager.Load<SpriteFont>("BigFont");

                // load the countdown control
                this.m_CountdownControl = new CountdownControl(3);
                // The countdown is the only path shown that sets the engine back to InGame after
                // the screen loads or is reactivated.
                this.m_CountdownControl.DoneEvent += new EventHandler<EventArgs>( this.OnCountdownDone);

                // Load the header and footer sprites
                m_Header = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("Header"));
                m_Header.LoadContent(this.m_ContentManager);
                m_Footer = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("Footer"));
                m_Footer.LoadContent(this.m_ContentManager);

                // position the header and footer
                m_Header.Position = new Vector2(0.0f, 0.0f);
                // Pins the footer to the bottom of a 1080-high layout. For example, a scaled
                // height of 120 puts it at y = 960.
                m_Footer.Position = new Vector2(0.0f, 1080.0f - m_Footer.ScaledHeight);

                // create the game over background
                m_GameOverBackground = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("GameOverBackground"));
                m_GameOverBackground.LoadContent(this.m_ContentManager);
                // Samples the full 1920x1080 region of the background texture.
                m_GameOverBackground.UVCoords = new Rectangle(0, 0, 1920, 1080);

                // we're not game over
                this.IsGameOver = false;

                // immediately fade up
                this.StartFadeUp();
            }
            catch (Exception e)
            {
                Logs.GameView.Exception(e, "Caught exception while loading puzzle game, exiting...");
                PelrabexGame.ExitGame();
            }
        }

        /// <summary>
        /// Create the random number stream that can be seeded internally
        /// </summary>
        protected override void SetupRandomizerStream()
        {
            // The cast keeps only the low 32 bits of the tick count, so the seed can be negative.
            // It is logged so a run can be reproduced.
            m_RandomNumStreamSeed = (int)( DateTime.UtcNow.Ticks );
            Logs.GameView.Verbose("Setting random seed to: {0}", m_RandomNumStreamSeed);
            m_RandStream = new RandomNumStream(m_RandomNumStreamSeed);

            // Gives the XML helpers the same seeded stream, so random choices made while reading
            // config also follow the seed.
            XmlHelpers.SetRandomizer(m_RandStream);
        }

        /// <summary>
        /// Called when the resources need to be unloaded
        /// </summary>
        protected override void OnUnload()
        {
            // The factory and sprite batch are released before base.OnUnload runs.
            this.m_RenderGameFactory.Shutdown();
            this.spriteBatch.Dispose();
            base.OnUnload();
        }

        /// <summary>
        /// Called when we regain control (the game was paused, etc...)
        /// </summary>
        /// <param name="args"></param>
        protected override void OnActivated( SwitchScreenEventArgs args )
        {
            PelrabexGame.Audio.PlayInGameMusic();

            // While a fade is running, the countdown is left to OnFadeUpAnimationDone, so it is
            // not started twice.
            if ( ! this.IsFading )
            {
                OnStartingCountDown();
            }
        }

        protected override void OnFadeUpAnimationDone(object sender, EventArgs e)
        {
            base.OnFadeUpAnimationDone(sender, e);
            OnStartingCountDown();
        }

        /// <summary>
        /// Hook for subclasses to change what happens before play resumes. The base just starts the
        /// countdown.
        /// </summary>
        protected virtual void OnStartingCountDown()
        {
            this.m_CountdownControl.StartCountdown();
        }

        private void OnCountdownDone(object sender, EventArgs e)
        {
            this.ResumeCurrentGame();
        }

        /// <summary>
        /// Called when we're switching away from the game screen
        /// </summary>
        protected override void OnDeactivated()
        {
            // Switching away always pauses the engine. Only the countdown resumes it.
            this.PauseCurrentGame();
            Logs.GameView.Verbose("OnDeactivated: Random Counter = " + RandomNumStream.s_RandCounter);
        }

        protected void PauseCurrentGame()
        {
            // pause the game engine
            this.GameEngine.CurrentGameState = GameState.Paused;

            // pause the sounds
            if (this.m_InfoDlg == null)
            {
                PelrabexGame.Audio.PauseGameSounds();
            }
        }

        protected void ResumeCurrentGame()
        {
            // When the game cannot resume, the engine keeps its current state and sounds stay
            // paused.
            if (this.CanResumeGame)
            {
                this.GameEngine.CurrentGameState = GameState.InGame;

                // resume sounds
                if (this.m_InfoDlg == null)
                {
                    PelrabexGame.Audio.ResumeGameSounds();
                }
            }
        }

        /// <summary>
        /// Update the game state
        /// </summary>
        public override void OnUpdate(GameTime gameTime)
        {
            base.OnUpdate( gameTime );

            // update the fading
            if (this.IsFading)
            {
                // The fade sprite is advanced only while a fade is in progress.
                this.m_BlackSprite.UpdateSprite(gameTime);
            }

            // determine if we have changed focus /pausing etc
            if (!PelrabexGame.Root.IsActive)
            {
                this.SwitchToPausedScreen();
            }
        }

        /// <summary>
        /// determines if we should check if the joystick is disconnected
        /// during gameplay
        /// </summary>
        protected virtual bool ShouldCheckForJoystickDisconnected
        {
            // Subclasses override this to return false and opt out of the joystick disconnect
            // check.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A non-null m_InfoDlg makes PauseCurrentGame and ResumeCurrentGame leave sounds alone
        /// until the dialog is dismissed.
        /// </summary>
        protected void OnShowInfoDlg( object sender, ShowInfoDlgEventArgs dlgArgs )
        {
            this.m_InfoDlg = dlgArgs.InfoDlg;

            // pause the sounds
            PelrabexGame.Audio.PauseGameSounds();

            // put new info dialog on the slide in, then opacity
            IAnimation slideInOpacityAnim = AnimationLoader.CreateIAnimation( GameContext.Resources.GetResource<AnimationConfig>( "DialogSlideInOpacityAnim" ) );
            m_InfoDlg.EnqueueAnimation( slideInOpacityAnim );

            // update so it is spatialially in the right place
            m_InfoDlg.Update( new GameTime( TimeSpan.Zero, TimeSpan.Zero ) );

            // play the "go" sounds
            GameContext.Audio.PlaySound( "CountdownGo" );
        }

        /// <summary>
        /// Expects m_InfoDlg to be set. The dialog is kept until the slide-out ends, so it keeps
        /// drawing while leaving.
        /// </summary>
        protected void DismissInfoDialog()
        {
            // start the dialog sliding out
            IAnimation slideOutOpacityAnim = AnimationLoader.CreateIAnimation( GameContext.Resources.GetResource<AnimationConfig>( "DialogSlideOutOpacityAnim" ) );
            m_InfoDlg.EnqueueAnimation( slideOutOpacityAnim );

            // and keep around till animation done
            slideOutOpacityAnim.AnimationFinished += new EventHandler<EventArgs>( slideOutOpacityAnim_AnimationFinished );

            GameContext.Audio.PlaySound( "CountdownGo" );
        }

        /// <summary>
        /// Clearing the dialog hands sound control back to the pause and resume methods.
        /// </summary>
        void slideOutOpacityAnim_AnimationFinished(object sender, EventArgs e)
        {
            this.m_InfoDlg = null;

            // resume sounds
            PelrabexGame.Audio.ResumeGameSounds();
        }
    }
}
