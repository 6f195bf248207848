/*
 * Base for game screens. Load stores the graphics device and content manager, installs a random
 * stream and builds a black sprite for fades. It then calls OnLoad and sizes the screen to the
 * current viewport. Activate, Deactivate, Update and Draw each forward to a virtual On... hook
 * that subclasses override. A screen asks for a switch by raising SwitchScreen. A fade queues an
 * animation on the black sprite, and IsFading stays true until that animation's finished handler
 * runs.
 */
using System;
using SelbeVan.Common;
using SelbeVan.Xna.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SelbeVan.Xna
{
    public abstract class GameScreenBase : IGameScreen
    {
        protected ISprite m_BlackSprite;
        protected INumStream m_RandStream;
        protected GraphicsDevice m_GraphicsDevice;
        protected ContentManager m_ContentManager;
        private bool m_IsLoaded;
        /// <summary>
        /// Works as a flag. Activate only raises it from 0 to 1 and Deactivate only lowers it from
        /// 1 to 0, so it stays 0 or 1 and repeated calls do nothing.
        /// </summary>
        private int m_ActivatedCount;
        protected bool m_PlayerDisconnected;
        private int m_InputCheckCount;
        /// <summary>
        /// Screen size as a fraction of 1920x1080, set by OnScreenResolutionChanged.
        /// </summary>
        protected float m_ScaleFactor = 1.0f;

        #region IGameScreen

        public abstract string ScreenName
        {
            get;
        }

        public void Load(GraphicsDevice graphicsDevice, ContentManager content)
        {
            // Set the graphics device and content manager
            m_GraphicsDevice = graphicsDevice;
            m_ContentManager = content;

            // Setup the random number stream
            this.SetupRandomizerStream();

            // Create the black overlay sprite for fading
            m_BlackSprite = SelbeVan.Xna.SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("BlackBackground"));
            m_BlackSprite.LoadContent(content);
            // The UV rectangle covers a full 1920x1080 frame, the same reference size the scale
            // factors are taken from.
            m_BlackSprite.UVCoords = new Rectangle(0, 0, 1920, 1080);

            // Load the current screen
            m_IsLoaded = true;
            // m_IsLoaded is already true while OnLoad runs. The viewport size is applied straight
            // after, so m_ScaleFactor matches the device.
            this.OnLoad();
            this.OnScreenResolutionChanged(m_GraphicsDevice.Viewport.Width, m_GraphicsDevice.Viewport.Height);
        }

        protected virtual void SetupRandomizerStream()
        {
            // Setup the random number stream
            Logs.Screens.Verbose("Setting random seed to: {0}", 100);
            // The seed is fixed at 100, so each load gives XmlHelpers the same number sequence.
            m_RandStream = new RandomNumStream(100);
            XmlHelpers.SetRandomizer(m_RandStream);
        }

        protected virtual void OnLoad()
        {
        }

        public void Unload()
        {
            Logs.Screens.Info("Unloading screen: {0}", this.ScreenName);
            m_IsLoaded = false;
            this.OnUnload();
        }

        protected virtual void OnUnload()
        {
        }

        public bool IsLoaded
        {
            get
            {
                return m_IsLoaded;
            }
        }

        public void Activate()
        {
            this.Activate(null);
        }

        public void Activate(SwitchScreenEventArgs args)
        {
            if (m_ActivatedCount == 0)
            {
                Logs.Screens.Info("Activating screen: {0}", this.GetType());

                m_ActivatedCount++;

                // XmlHelpers holds a single randomizer that each screen's Load replaces, so
                // activation puts this screen's stream back.
                XmlHelpers.SetRandomizer(m_RandStream);

                // Reset the menu mapping
                InputManager.MenuMapping.ResetMapping();
                this.OnActivated(args);
            }
        }

        protected virtual void OnActivated(SwitchScreenEventArgs args)
        {
        }

        public void Deactivate()
        {
            // Only an active screen runs OnDeactivated. Calling Deactivate on an inactive screen
            // does nothing.
            if (m_ActivatedCount == 1)
            {
                Logs.Screens.Info("Deactivating screen: {0}", this.GetType());
                m_ActivatedCount--;

                this.OnDeactivated();
            }
        }

        protected virtual void OnDeactivated()
        {
        }

        public bool IsActive
        {
            get
            {
                return m_ActivatedCount > 0;
            }
        }

        public void Update(GameTime gameTime)
        {
            m_InputCheckCount++;

            // The check runs on every sixth call: when the counter reaches 6, the check runs and
            // the counter drops back to 0.
            if (m_InputCheckCount > 5)
            {
                // Update menu controls
                m_InputCheckCount = 0;
                this.OnCheckInputConnected();
            }

            InputManager.MenuMapping.UpdateMapping(gameTime, new PlayerIndex[] { InputManager.PlayerOne, InputManager.PlayerTwo });
            this.OnUpdate(gameTime);
        }

        protected virtual void OnCheckInputConnected()
        {
            // When the pad at index 0 is not connected, a new index mapping is tried, and
            // m_PlayerDisconnected becomes true only if that mapping fails. A connected pad clears
            // the flag.
            if (!InputManager.CheckPlayerJoystickConnected(0))
            {
                m_PlayerDisconnected = !InputManager.DeterminePlayerIndexMapping(0);
                return;
            }
            else
            {
                m_PlayerDisconnected = false;
            }
        }

        public virtual void OnUpdate(GameTime gameTime)
        {
        }

        public void Draw()
        {
            this.OnDraw();
        }

        public virtual void OnDraw()
        {
            // An override that does not call the base skips this clear.
            this.OnClear();
        }

        public virtual void OnClear()
        {
            m_GraphicsDevice.Clear(Color.DarkGray);
        }

        public virtual void OnScreenResolutionChanged(int width, int height)
        {
            // Only four sizes are recognised. Each sets about its height divided by 1080, so
            // 1280x720 gives 720/1080 = 0.6667. Any other size leaves m_ScaleFactor at its
            // previous value.
            if (width == 1920 && height == 1080)
            {
                m_ScaleFactor = 1.0f;
            }

            if (width == 1280 && height == 720)
            {
                m_ScaleFactor = 0.6667f;
            }

            if (width == 852 && height == 480)
            {
                m_ScaleFactor = 0.4445f;
            }

            if (width == 320 && height == 180)
            {
                m_ScaleFactor = 0.16675f;
            }
        }

        protected void SwitchToScreen(SwitchScreenEventArgs args)
        {
            // With no subscribers, the request is dropped.
            if (SwitchScreen != null)
            {
                SwitchScreen(this, args);
            }
        }

        protected void SwitchToScreen(string screenName)
        {
            SwitchToScreen(new SwitchScreenEventArgs(screenName));
        }

        #endregion

        #region Fading

        public event EventHandler<SwitchScreenEventArgs> SwitchScreen;

        public bool IsFading
        {
            get;
            private set;
        }

        /// <summary>
        /// Builds the fade-down animation from the "ScreenFadeDownAnim" resource and queues it on
        /// the black sprite. The sprite is then updated with a new GameTime, which has zero elapsed
        /// time. IsFading stays true until OnFadeDownAnimationDone runs. Any failure is logged and
        /// null is returned, with IsFading left unchanged.
        /// </summary>
        public IAnimation StartFadeDown()
        {
            try
            {
                IAnimation anim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("ScreenFadeDownAnim"));
                m_BlackSprite.EnqueueAnimation(anim);
                anim.AnimationFinished += new EventHandler<EventArgs>(OnFadeDownAnimationDone);
                m_BlackSprite.UpdateSprite(new GameTime());
                this.IsFading = true;
                return anim;
            }
            catch (Exception e)
            {
                Logs.Screens.Exception(e);
            }

            return null;
        }

        /// <summary>
        /// An override that does not call the base leaves IsFading true.
        /// </summary>
        protected virtual void OnFadeUpAnimationDone(object sender, EventArgs e)
        {
            this.IsFading = false;
        }

        protected virtual void OnFadeDownAnimationDone(object sender, EventArgs e)
        {
            this.IsFading = false;
        }

        /// <summary>
        /// Same steps as StartFadeDown, using the "ScreenFadeUpAnim" resource and
        /// OnFadeUpAnimationDone.
        /// </summary>
        public IAnimation StartFadeUp()
        {
            try
            {
                IAnimation anim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("ScreenFadeUpAnim"));
                m_BlackSprite.EnqueueAnimation(anim);
                anim.AnimationFinished += new EventHandler<EventArgs>(OnFadeUpAnimationDone);
                m_BlackSprite.UpdateSprite(new GameTime());
                this.IsFading = true;
                return anim;
            }
            catch (Exception e)
            {
                Logs.Screens.Exception(e);
            }

            return null;
        }

        #endregion

    }
}
