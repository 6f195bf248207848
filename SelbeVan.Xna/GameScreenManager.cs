using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SelbeVan.Xna
{
    /// <summary>
    /// Keeps screens by name and forwards Update and Draw to the current one. Each frame is drawn
    /// into a render target and then copied to the back buffer through a brightness/contrast
    /// effect.
    /// </summary>
    public class GameScreenManager : IGameScreen
    {
        /// <summary>
        /// This event triggers whenever a new screen is set to the current screen.
        /// </summary>
        public event EventHandler<SwitchScreenEventArgs> OnScreenSwitched;


        /// <summary>
        /// Gets or sets the <see cref="DefaultScreen"/>.
        /// </summary>
        public IGameScreen DefaultScreen { get; private set; }


        /// <summary>
        /// The current screen being displayed.
        /// </summary>
        private IGameScreen m_CurrentGameScreen;


        /// <summary>
        /// Gets the <see cref="CurrentScreen"/>.
        /// </summary>
        public IGameScreen CurrentScreen
        {
            get
            {
                return m_CurrentGameScreen;
            }
            private set
            {
                m_CurrentGameScreen = value;
            }
        }
        
        /// <summary>
        /// Gets the <see cref="Screens"/>.
        /// </summary>
        public IEnumerable<IGameScreen> Screens 
        { 
            get 
            {
                return m_GameScreens.Values;
            }
        }
        

        /// <summary>
        /// All of the game's screens.
        /// </summary>
        private Dictionary<string, IGameScreen> m_GameScreens;


        /// <summary>
        /// Is this screen active?
        /// </summary>
        private bool m_IsActive;


        /// <summary>
        /// The Graphics device.
        /// </summary>
        private GraphicsDevice m_GraphicsDevice;


        /// <summary>
        /// The Content Loader.
        /// </summary>
        private ContentManager m_ContentManager;


        /// <summary>
        /// To keep track of the previous screen.
        /// </summary>
        public IGameScreen m_PreviousScreen;


        /// <summary>
        /// Is this guy loaded?
        /// </summary>
        private bool m_IsLoaded;


        /// <summary>
        /// The GameScreen Manager.
        /// </summary>
        public GameScreenManager()
        {
            m_GameScreens = new Dictionary<string, IGameScreen>();
        }

        
        /// <summary>
        /// Sets the current screen to display.
        /// </summary>
        /// <param name="args">The event args for the screen switch event.</param>
        /// <returns><b>true</b> if the screen was found, <b>false</b> if the screen with <see cref="screenName"/> didn't exist.</returns>
        public bool SetCurrentScreen(SwitchScreenEventArgs args)
        {
            string screenName = args.ScreenName;
            if (m_GameScreens.ContainsKey(screenName))
            {
                if (m_CurrentGameScreen != null)
                {
                    // The handler is detached before Deactivate, so a SwitchScreen raised while
                    // the old screen deactivates does not reach this manager.
                    m_CurrentGameScreen.SwitchScreen -= new EventHandler<SwitchScreenEventArgs>(screen_SwitchScreen);
                    m_CurrentGameScreen.Deactivate();
                }
                // The previous screen is recorded even when it is null or the same screen, so
                // switching to the current screen makes it its own previous screen.
                m_PreviousScreen = m_CurrentGameScreen;
                CurrentScreen = m_GameScreens[screenName];

                // Screens are loaded the first time they are shown, using the device and content
                // given to this manager's Load; until Load runs, both are null.
                if (!m_CurrentGameScreen.IsLoaded)
                {
                    m_CurrentGameScreen.Load(m_GraphicsDevice, m_ContentManager);
                }

                // The handler is attached before Activate, so switch requests raised during
                // activation are handled.
                m_CurrentGameScreen.SwitchScreen += new EventHandler<SwitchScreenEventArgs>(screen_SwitchScreen);
                m_CurrentGameScreen.Activate(args);

                // Listeners are notified only after the new screen is active.
                if (OnScreenSwitched != null)
                {
                    OnScreenSwitched(this, args);
                }

                return true;
            }
            
            // An unknown name leaves the current screen unchanged.
            return false;
        }

        /// <summary>
        /// Updates all the tracked background resolution related textures.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void OnScreenResolutionChanged(int width, int height)
        {
            // The render target is recreated from the device's current back-buffer size before the
            // screens react to the new resolution.
            CreateShaderTexture();
            foreach (IGameScreen screen in m_GameScreens.Values)
            {
                screen.OnScreenResolutionChanged(width, height);
            }
        }

        /// <summary>
        /// Sets the current screen to the <see cref="DefaultScreen"/>.
        /// </summary>
        public void GotoDefaultScreen()
        {
            // At least one screen must have been added first; otherwise DefaultScreen is null.
            this.SetCurrentScreen(new SwitchScreenEventArgs(DefaultScreen.ScreenName));
        }

        /// <summary>
        /// Gets the screen with the given name.
        /// </summary>
        /// <param name="name">The name to get</param>
        /// <returns>The screen with the given name.  otherwise null.</returns>
        public IGameScreen GetScreen(string name)
        {
            if (m_GameScreens.ContainsKey(name))
            {
                return m_GameScreens[name];
            }

            return null;
        }

        /// <summary>
        /// Removes the game screen by the name specified
        /// </summary>
        /// <param name="screen">The name of the screen to remove</param>
        public void RemoveGameScreen(IGameScreen screen)
        {
            // A null or unregistered screen is ignored. The lookup is by name, so the stored
            // instance with that name is the one removed.
            if (screen != null && m_GameScreens.ContainsKey(screen.ScreenName))
            {
                // Get the screen.
                IGameScreen storedScreen = GetScreen(screen.ScreenName);

                // A screen that is shown stops being shown before it is unloaded.
                if (storedScreen == m_CurrentGameScreen)
                {
                    m_CurrentGameScreen.SwitchScreen -= new EventHandler<SwitchScreenEventArgs>(screen_SwitchScreen);
                    m_CurrentGameScreen.Deactivate();
                    // With no current screen, Update and Draw do nothing until another switch.
                    CurrentScreen = null;
                }

                // Make sure we unload it.
                if (storedScreen.IsLoaded)
                {
                    storedScreen.Unload();
                }

                // Remove it.
                m_GameScreens.Remove(screen.ScreenName);
            }
        }


        /// <summary>
        /// Adds the game screen.
        /// </summary>
        /// <param name="screenName">Name of the screen.</param>
        /// <param name="screenToDisplay">The screen to display.</param>
        public void AddGameScreen(IGameScreen screen)
        {
            // Screen names must be unique.
            if (m_GameScreens.ContainsKey(screen.ScreenName))
            {
                throw new ArgumentException("Can't have two of the same screen!");
            }

            m_GameScreens.Add(screen.ScreenName, screen);

            // The first screen added becomes the default and is shown immediately.
            if (DefaultScreen == null)
            {
                DefaultScreen = screen;
                SetCurrentScreen(new SwitchScreenEventArgs(screen.ScreenName));
            }
        }

        /// <summary>
        /// Adds or replaces a game screen.
        /// </summary>
        /// <param name="screen">The new screen to add is <see cref="screen"/> doesn't exist, or replace it if it exists.</param>
        public void SetGameScreen(IGameScreen screen)
        {
            // Replacing the shown screen leaves no current screen; the new instance is only
            // registered and not activated.
            this.RemoveGameScreen(screen);
            m_GameScreens.Add(screen.ScreenName, screen);
        }

        /// <summary>
        /// Called when a screen's SwitchScreen event is called.
        /// </summary>
        /// <param name="sender">The sender screen.</param>
        /// <param name="e">The switch screen event args.</param>
        private void screen_SwitchScreen(object sender, SwitchScreenEventArgs e)
        {
            this.SetCurrentScreen(e);
        }

        /// <summary>
        /// Goes back to the previous screen if it exists.
        /// </summary>
        /// <returns>true if it successfully went back, false otherwise.</returns>
        public bool GoBackToPreviousScreen()
        {
            if (m_PreviousScreen != null)
            {
                // The switch records the current screen as previous, so repeated calls alternate
                // between two screens.
                this.SetCurrentScreen(new SwitchScreenEventArgs(m_PreviousScreen.ScreenName));

                return true;
            }

            return false;
        }

        #region IGameScreen Members

        /// <summary>
        /// Gets the Screen Name of this screen.
        /// </summary>
        public string ScreenName
        {
            get { return "GameManager"; }
        }

        /// <summary>
        /// Loads all the content needed for this screen. 
        /// </summary>
        /// <param name="graphicsDevice"></param>
        /// <param name="content"></param>
        public void Load(GraphicsDevice graphicsDevice, ContentManager content)
        {
            m_GraphicsDevice = graphicsDevice;
            m_ContentManager = content;

            m_ScreenSpriteBatch = new SpriteBatch(m_GraphicsDevice);
            // The effect must expose parameters named Brightness and Contrast; a missing name
            // leaves a null parameter that Update would then use.
            brightnessControlEffect = m_ContentManager.Load<Effect>("brightnessContrast");
            brightnessParam = brightnessControlEffect.Parameters["Brightness"];
            contrastParam = brightnessControlEffect.Parameters["Contrast"];


            CreateShaderTexture();

            m_IsLoaded = true;
        }
        protected void CreateShaderTexture()
        {
            PresentationParameters pp = m_GraphicsDevice.PresentationParameters;
            // The old target is disposed before it is replaced, to release its GPU memory.
            if (ShaderTexture != null)
                ShaderTexture.Dispose();
            // The target matches the back buffer, so drawing it at Vector2.Zero covers the screen
            // one to one.
            ShaderTexture = new RenderTarget2D(
                m_GraphicsDevice,
                pp.BackBufferWidth, 
                pp.BackBufferHeight,
                false,
                pp.BackBufferFormat,
                pp.DepthStencilFormat);
        }

        /// <summary>
        /// Gets if the screen is loaded 
        /// </summary>
        public bool IsLoaded
        {
            get { return m_IsLoaded; }
        }

        /// <summary>
        /// Unloads all the content.
        /// </summary>
        public void Unload()
        {
        }

        /// <summary>
        /// Initializes the screen.  To be called once before use. 
        /// </summary>
        public void Activate()
        {

        }

        /// <summary>
        /// Initializes the screen.  To be called once before use. 
        /// Used by a call to Activate and contains info for the screen to know what state it was last in.
        /// </summary>
        /// <param name="args">Info for the screen to know what state it was last in.</param>
        public void Activate(SwitchScreenEventArgs args)
        {

        }

        /// <summary>
        /// Deactivates the screen but does not unload it. 
        /// </summary>
        public void Deactivate()
        {
            
        }

        /// <summary>
        /// See if the screen is active. 
        /// </summary>
        public bool IsActive
        {
            get { return m_IsActive; }
        }




        /// <summary>
        /// See http://msdn.microsoft.com/en-us/library/bb203869.aspx
        /// </summary>
        public event EventHandler<SwitchScreenEventArgs> SwitchScreen;


        /// <summary>
        /// Updates the screen.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            if (CurrentScreen != null)
            {
                // Parameters are pushed every update. Update therefore requires Load to have run
                // first.
                brightnessParam.SetValue(brightness);
                contrastParam.SetValue(contrast);
                CurrentScreen.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public void Draw()
        {
            if (CurrentScreen != null)
            {
                m_GraphicsDevice.SetRenderTarget(ShaderTexture);
                CurrentScreen.Draw();
                // Setting null restores the back buffer as the target for the effect pass.
                m_GraphicsDevice.SetRenderTarget(null);

                // An opaque blend is used because the target replaces the whole frame.
                m_ScreenSpriteBatch.Begin(
                    SpriteSortMode.Immediate, 
                    BlendState.Opaque, 
                    null, null, null,
                    brightnessControlEffect);
                    m_ScreenSpriteBatch.Draw(ShaderTexture, Vector2.Zero, Color.White);
                m_ScreenSpriteBatch.End();
            }
        }
        /// <summary>
        /// Brightness starts at 0 and contrast at 1; these values go to the effect until they are
        /// set.
        /// </summary>
        float brightness;
        /// <summary>
        /// Sets the brightness.
        /// </summary>
        /// <param name="b"></param>
        
        public void SetBrightness(float b)
        {
            brightness = b;
        }
        float contrast = 1;
        /// <summary>
        /// Sets the contrast
        /// </summary>
        /// <param name="c"></param>
        public void SetContrast(float c)
        {
            contrast = c;
        }
        private Effect brightnessControlEffect;
        EffectParameter contrastParam;
        EffectParameter brightnessParam;
        private RenderTarget2D ShaderTexture;
        SpriteBatch m_ScreenSpriteBatch;
        #endregion
    }
}
