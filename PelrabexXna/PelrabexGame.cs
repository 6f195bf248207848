/*
 * Sets up and runs the game around the XNA Game loop, with shared services held in GameContext.
 * The static constructor loads the resource and config XML files, and only then does the instance
 * constructor read display flags from that config. Initialize prepares GameContext and registers
 * named commands. LoadContent then builds input mappings, audio and every screen, and starts on
 * LoadingScreen. Each Update retries storage setup until it is ready and loads scores and settings
 * once. It also runs the trial timer and advances screens and audio. Scores and settings are saved
 * when the game exits.
 */
using Microsoft.Xna.Framework;   // for Game
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;    // for ContentManager
using SelbeVan.Common; // for Logs and XmlHelpers
using SelbeVan.Xna;   // for XnaStorage
using Microsoft.Xna.Framework.GamerServices; // for Guide
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Xna.Input;    // For InputManager and InputMapping
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Microsoft.Xna.Framework.Media;

namespace PelrabexXna {
    /// <summary>
    /// The constructor publishes the instance through Root, so static commands such as ExitGame
    /// work only after a PelrabexGame has been constructed.
    /// </summary>
    public class PelrabexGame : Game {
        public static Pelrabex.IGameEngine CurrentGame {
            get;
            set;
        }

        public static PelrabexGame Root {
            get;
            private set;
        }

        /// <summary>
        /// The as cast makes this null until LoadContent assigns an AudioSystem to
        /// GameContext.Audio, or if another type is stored there.
        /// </summary>
        public static AudioSystem Audio {
            get {
                return GameContext.Audio as AudioSystem;
            }
        }

        /// <summary>
        /// Created in LoadContent, and drawn only when the SafeAreaOverlay config flag turns
        /// canDisplayOverlay on.
        /// </summary>
        SafeAreaOverlay m_Overlay;

        /// <summary>
        /// Applies the same mode to every currently signed-in gamer; with nobody signed in the loop
        /// does nothing.
        /// </summary>
        public void SetPresenceInfo(GamerPresenceMode mode) {
            foreach (SignedInGamer g in Gamer.SignedInGamers) {
                g.Presence.PresenceMode = mode;
            }
        }
        #region Commands
        /// <summary>
        /// Goes through the static Root, so calling this before any instance exists throws a
        /// NullReferenceException.
        /// </summary>
        public static void ExitGame() {
           PelrabexGame.Root.Exit();
        }
        /// <summary>
        /// The value goes to the screen manager for immediate effect and into Settings.Root, which
        /// OnGameExiting saves.
        /// </summary>
        public static void SetContrast(float contrast) {
            GameContext.GameScreenManager.SetContrast(contrast);
            Settings.Root.Contrast = contrast;
        }
        public static void SetBrightness(float brightness) {
            GameContext.GameScreenManager.SetBrightness(brightness);
            Settings.Root.Brightness = brightness;
        }
        public static void GoBack() {
            GameContext.GameScreenManager.GoBackToPreviousScreen();
        }
        #endregion
        #region Static Constructor
        /// <summary>
        /// Runs before the type is first used, so the config is already loaded when the instance
        /// constructor reads Fullscreen. Every listed resource file is attempted even after one
        /// fails. Failures are only logged and flagged, then reported together as one
        /// ArgumentException, which reaches callers wrapped in a TypeInitializationException.
        /// </summary>
        static PelrabexGame() {
            bool exceptionHappenedWhileLoading = false;
            // Load the resources required and the config files
            XDocument doc = XDocument.Load("resourcesConf.xml");


            foreach (XElement resourceFile in doc.Root.Descendants("ResourceFile")) {
                try {
                    GameContext.Resources.LoadResourcesFromFile(resourceFile.GetRequiredStringAttribute("name"));
                }
                catch(Exception e) {
                    exceptionHappenedWhileLoading = true;
                    Logs.GameView.Exception(e);
                }
            }
            try {
                GameContext.Config.LoadResourcesFromFile("gameConf.xml");
            }
            catch (Exception e) {
                exceptionHappenedWhileLoading = true;
                Logs.GameView.Exception(e);
            }

            // The log names and level are set only after loading, so messages logged during
            // loading use the logs' earlier settings.
            if (exceptionHappenedWhileLoading) {
                throw new ArgumentException("Couldn't load some of the resource/config files!");
            }

            #region Initialize Logs
            Logs.GameLogic.DisplayName = "PelrabexGame";
            Logs.GameView.DisplayName = "PelrabexXna";
            Logs.SetAllLogsLevel(Log.Severity.Info);
            Log.ShowElapsedTime = true;

            #endregion
        }
        #endregion
        #region Game Private Data

        GraphicsDeviceManager m_GfxDeviceMgr;
        /// <summary>
        /// Created in Initialize; XNA calls Initialize before the first Update, which uses this
        /// timer every frame.
        /// </summary>
        Timer m_TrialTimer;

        /// <summary>
        /// Guards the one-time load of scores and settings once storage reports ready.
        /// </summary>
        bool isStorageInitialized = false;
        /// <summary>
        /// Holds InitializeStorage's return value, so a false result makes Update try again next
        /// frame.
        /// </summary>
        bool hasTriedInitializingStorage = false;
        bool drawOverlay;
        bool canDisplayOverlay;
        #endregion
        #region Constructor
        public PelrabexGame() {
            // Set the Root Static property
            PelrabexGame.Root = this;

            // The GraphicsDeviceManager is created in the constructor so XNA can build the device
            // before Initialize runs.
            m_GfxDeviceMgr = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            
            this.Exiting += OnGameExiting;
            m_GfxDeviceMgr.PreferredBackBufferWidth = 1280;
            m_GfxDeviceMgr.PreferredBackBufferHeight = 720;
            // Fullscreen is enabled only when the config resource says so; false is passed as the
            // fallback.
            if (XmlHelpers.GetBoolAttribute(GameContext.Config.GetResource("Fullscreen"),"value",false)) {
                m_GfxDeviceMgr.IsFullScreen = true;
            }
            #region Set Graphics Properties

            // Commits the 1280x720 size and any fullscreen choice before the device is used.
            m_GfxDeviceMgr.ApplyChanges();
            #endregion 

            // Provides the gamer services behind Guide.IsTrialMode and Gamer.SignedInGamers, which
            // Update and SetPresenceInfo use.
            Components.Add(new GamerServicesComponent(this));


            canDisplayOverlay = XmlHelpers.GetBoolAttribute(GameContext.Config.GetResource("SafeAreaOverlay"), "value", false);
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Each save has its own try, so a failed score save still lets the settings save run.
        /// Exceptions are logged and not rethrown, so exiting continues.
        /// </summary>
        private void OnGameExiting(object sender, EventArgs e) {

            try {
                TopScoreManager.Root.SaveScores(GameContext.Storage);
            }
            catch (Exception ex) {
                Logs.GameView.Exception(ex);
            }
            try {
                Settings.Root.SaveSettings(GameContext.Storage);
            }
            catch (Exception ex) {
                Logs.GameView.Exception(ex);
            }

        }

        #endregion
        #region Game Setup

        /// <summary>
        /// Works through GameContext.GraphicsDeviceMgr, so it is valid only after Initialize. For
        /// example, 1920x1080 sets both back buffer sizes, applies them, then tells the screen
        /// manager the new size so screens can adjust.
        /// </summary>
        public static void SetGameResolution(int width, int height) {

            GameContext.GraphicsDeviceMgr.PreferredBackBufferWidth = width;
            GameContext.GraphicsDeviceMgr.PreferredBackBufferHeight = height;
            GameContext.GraphicsDeviceMgr.ApplyChanges();
            GameContext.GameScreenManager.OnScreenResolutionChanged(width, height);
        }

        #endregion


        #region Initialize, LoadContent, UnloadContent, Update and Draw
        protected override void Initialize() {

            // Initialize the GameContext. 
            // This must come before anything else
            GameContext.Initialize(m_GfxDeviceMgr, this.Content);
            // Setup GameCommands
            SetupGameCommands();

            #region Initialize timers

            // This Timer advances only when Update feeds it elapsed game time.
            m_TrialTimer = new Timer();
            
            // 5 minutes

            m_TrialTimer.Interval = TimeSpan.FromMinutes(5);
            // Fires after five minutes of accumulated game time while the game is in trial mode.
            m_TrialTimer.TimerFired += OnTrialTimerFired;

            #endregion

            base.Initialize();
        }

        /// <summary>
        /// Update restarts any inactive timer while trial mode lasts, so stopping it here begins a
        /// new five-minute period on the next frame.
        /// </summary>
        void OnTrialTimerFired(object sender, EventArgs e) {
            m_TrialTimer.StopTimer();
            GameContext.GameScreenManager.SetCurrentScreen(new SwitchScreenEventArgs("TrialScreen"));

        }
        /// <summary>
        /// Hands the screen to the manager; the commands below call SetCurrentScreen afterwards to
        /// switch to it.
        /// </summary>
        public void SetGameScreen(IGameScreen screen) {
            GameContext.GameScreenManager.SetGameScreen(screen);
        }
        protected override void LoadContent() {
            // Setup InputMappings for both the DefaultMapping and the MenuMapping
            // Setup DefaultMapping
            InputMapping defaultMapping = new InputMapping();
            // Both mappings are read from named config resources and installed on InputManager
            // before any screen loads.
            defaultMapping.LoadFromXml(GameContext.Config.GetResource("DefaultInputMapping"));
            InputManager.DefaultMapping = defaultMapping;

            // Setup MenumMapping
            InputMapping menuMapping = new InputMapping();
            menuMapping.LoadFromXml(GameContext.Config.GetResource("MenuInputMapping"));
            InputManager.MenuMapping = menuMapping;

            // Create and initialize the audio components
            GameContext.Audio = new AudioSystem();

            // Audio exists only from here on, which is safe for Update because XNA calls
            // LoadContent before the first Update.
            GameContext.Audio.InitializeAudio();
            // Load the GameScreenManager

            GameContext.GameScreenManager.Load(GraphicsDevice, Content);

            // Subscribe to OnScreenSwitched so that we can reset mappings for the next screen;
            GameContext.GameScreenManager.OnScreenSwitched += (s, e) => {
                // Reset the MenuMaping
                InputManager.MenuMapping.ResetMapping();

                // Reset the Default Mapping
                InputManager.DefaultMapping.ResetMapping();
            };

            // Every screen is added before LoadingScreen is selected by name. If any step throws,
            // the error is logged, the later screens are skipped and Exit is requested.
            try {
                GameContext.GameScreenManager.AddGameScreen(new LoadingScreen());
                GameContext.GameScreenManager.AddGameScreen(new TitleScreen());
                GameContext.GameScreenManager.AddGameScreen(new PausedScreen());
                GameContext.GameScreenManager.AddGameScreen(new TopScoresScreen());
                GameContext.GameScreenManager.AddGameScreen(new OptionsScreen());
                GameContext.GameScreenManager.AddGameScreen(new CompanyLogoScreen());
                GameContext.GameScreenManager.AddGameScreen(new InputScreen());
                GameContext.GameScreenManager.AddGameScreen(new TrialScreen());
                GameContext.GameScreenManager.AddGameScreen(new YouWinScreen());
                GameContext.GameScreenManager.AddGameScreen(new CreditsScreen());
                GameContext.GameScreenManager.SetCurrentScreen(new SwitchScreenEventArgs("LoadingScreen"));
            }
            catch (Exception e) {
                Logs.GameView.Exception(e);
                Exit();
            }
            // The overlay is still created even when the screen setup above requested an exit.
            m_Overlay = new SafeAreaOverlay(this);
            m_Overlay.LoadContent();
        }

        protected override void UnloadContent() {
        }
        /// <summary>
        /// Storage setup is retried each frame until it succeeds. Any exception is logged and,
        /// since the flags stay unchanged, retried on the next frame.
        /// </summary>
        protected override void Update(GameTime gameTime) {
            #region initialize storage

            try {
                if (!hasTriedInitializingStorage) {
                    // If Storage is not an XnaStorage, the as cast yields null and the
                    // NullReferenceException is caught and logged.
                    hasTriedInitializingStorage = (GameContext.Storage as XnaStorage).InitializeStorage();
                }

                if (!isStorageInitialized && GameContext.Storage.IsStorageReady) {
                    TopScoreManager.Root.LoadScores(GameContext.Storage);
                    // Settings are loaded and then applied, so stored values take effect only once
                    // storage is ready.
                    Settings.Root.LoadSettings();
                    Settings.Root.ApplyCurrentSettings();
                    isStorageInitialized = true;
                }
            }
            catch (Exception e) {
                Logs.GameView.Exception(e);
            }

            #endregion
            // Checked every frame, so leaving trial mode mid-session stops the countdown.
            if (Guide.IsTrialMode) {
                if (!m_TrialTimer.IsActive) {
                    m_TrialTimer.StartTimer();
                }
            }
            else{
                if (m_TrialTimer.IsActive) {
                    m_TrialTimer.StopTimer();
                }

            }
            
            m_TrialTimer.Update(gameTime.ElapsedGameTime);
            GameContext.GameScreenManager.Update(gameTime);
            GameContext.Audio.Update();

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime) {
            // The overlay is drawn after the screens so that it appears on top of them.
            GameContext.GameScreenManager.Draw();
            if (canDisplayOverlay) {
                m_Overlay.Draw(gameTime);
            }
            base.Draw(gameTime);
        }

        #endregion

        #region Setup commands
        #region Game Commands
        /// <summary>
        /// Each handler gets string parameters in e.Params; commands are run by name through
        /// CommandMgr, as the script handlers below do with ShowScreen.
        /// </summary>
        private void SetupGameCommands() {
            GameContext.CommandMgr.RegisterCommand("StartSinglePlayerGame", (s, e) => {

                // Player slot 0 is bound to the controller that last gave menu input, so whoever
                // picked the option plays.
                InputManager.SetPlayerIndexMapping(0, InputManager.MenuMapping.LastPlayerIndexInput);

                // The shared random counter is reset before every game and script start, so each
                // begins from the same counter value.
                RandomNumStream.s_RandCounter = 0;
                // Needs at least one parameter, compared case-sensitively. For example,
                // "NormalTraining" gives Normal difficulty with training mode on, and an unknown
                // value throws.
                string difficulty = e.Params[0];
                SinglePlayerGameScreen gameScreen;
                if (difficulty.Equals("Easy")) {
                    gameScreen = new SingleHumanPlayerGameScreen();
                    gameScreen.Difficulty = Pelrabex.DifficultyLevel.Easy;
                }
                else if (difficulty.Equals("Normal")) {
                    gameScreen = new SingleHumanPlayerGameScreen();
                    gameScreen.Difficulty = Pelrabex.DifficultyLevel.Normal;
                }
                else if (difficulty.Equals("NormalTraining")) {
                    gameScreen = new SingleHumanPlayerGameScreen();
                    gameScreen.Difficulty = Pelrabex.DifficultyLevel.Normal;
                    gameScreen.GameEngine.IsInTrainingMode=true;
                }
                else if (difficulty.Equals("Hard")) {
                    gameScreen = new SingleHumanPlayerGameScreen();
                    gameScreen.Difficulty = Pelrabex.DifficultyLevel.Hard;
                }
                else if(difficulty.Equals("NormalRecorded")) {
                    // Falls back to level 0 when the selector control is missing or is not a
                    // ScrollBarMenuItem.
                    ScrollBarMenuItem item = UIControlLoader.GetControl("recordGameLevelSelector") as ScrollBarMenuItem;
                    int startLevel = 0;
                    if (item != null) {
                        startLevel = (int)item.ScrollBar.CurrentValue;
                    }
                    gameScreen = new SingleRecordedHumanPlayerGameScreen
                    {
                        Difficulty = Pelrabex.DifficultyLevel.Normal,
                        StartingLevel = startLevel
                    };
                }
                else {
                    throw new ArgumentException("Unknown difficulty type: " + difficulty);
                }

                // NoDie forces training mode on for any difficulty; when it is false the earlier
                // value stays, so NormalTraining keeps training mode.
                bool isInvincible = XmlHelpers.GetBoolAttribute(GameContext.Config.GetResource("NoDie"), "value", false);
                if (isInvincible) {
                    gameScreen.GameEngine.IsInTrainingMode = isInvincible;
                }
                Root.SetGameScreen(gameScreen);
                GameContext.GameScreenManager.SetCurrentScreen(new SwitchScreenEventArgs(gameScreen.ScreenName));
            });
            GameContext.CommandMgr.RegisterCommand("StartTwoPlayerGame", (s, e) => {

                InputManager.SetPlayerIndexMapping(0, InputManager.MenuMapping.LastPlayerIndexInput);

                RandomNumStream.s_RandCounter = 0;
                TwoPlayerGameScreen gameScreen;
                ScrollBarMenuItem item = UIControlLoader.GetControl("twoPlayerGameLevelSelector") as ScrollBarMenuItem;
                // Unlike the recorded single-player game, the fallback start level here is 1.
                int startLevel = 1;
                if (item != null) {
                    startLevel = (int)item.ScrollBar.CurrentValue;
                }
                gameScreen = new TwoHumanPlayerGameScreen
                {
                    Difficulty = Pelrabex.DifficultyLevel.Normal,
                    StartingLevel = startLevel
                };

                bool isInvincible = XmlHelpers.GetBoolAttribute(GameContext.Config.GetResource("NoDie"), "value", false);
                if (isInvincible) {
                    gameScreen.GameEngine.IsInTrainingMode = isInvincible;
                }
                Root.SetGameScreen(gameScreen);
                GameContext.GameScreenManager.SetCurrentScreen(new SwitchScreenEventArgs(gameScreen.ScreenName));
            });

            GameContext.CommandMgr.RegisterCommand("ExitGame", (s, e) => {
                // In trial mode an exit request shows TrialScreen instead of quitting.
                if (Guide.IsTrialMode) {
                    GameContext.GameScreenManager.SetCurrentScreen(new SwitchScreenEventArgs("TrialScreen"));
                }
                else {
                    ExitGame();
                }

            });



            GameContext.CommandMgr.RegisterCommand("ShowScriptedGame", (s, e) => {
                RandomNumStream.s_RandCounter = 0;
                try {
                    string testScript = "test.script";
                    // A null or empty first parameter keeps test.script, though Params still needs
                    // at least one element.
                    if (!String.IsNullOrEmpty(e.Params[0])) {
                        testScript = e.Params[0];
                    }
                    GameActionScript script = GameActionScript.LoadScriptFromFile(testScript);
                    // When the script finishes, this shows TitleScreen and unloads the screen
                    // named SinglePlayerGameScreen.
                    script.GameScriptDone += (o, et) => {
                        GameContext.CommandMgr.ExecuteCommand("ShowScreen", "TitleScreen");
                        GameContext.CommandMgr.ExecuteCommand("UnloadScreen", "SinglePlayerGameScreen");
                    };
                    ScriptedGameScreen gameScreen = new ScriptedGameScreen(script);
                    gameScreen.Difficulty = Pelrabex.DifficultyLevel.Normal;
                    Root.SetGameScreen(gameScreen);
                    GameContext.GameScreenManager.SetCurrentScreen(new SwitchScreenEventArgs(gameScreen.ScreenName));
                }
                catch (Exception ex) {
                    // Script load failures are logged and the current screen stays in place.
                    Logs.GameView.Exception(ex, "Caught exception while trying to run scripted game");

                }
            });
            GameContext.CommandMgr.RegisterCommand("ShowAttractModeGame", (s, e) => {
                RandomNumStream.s_RandCounter = 0;
                string script = "demo1.script";
                // demo1.script is used when this resource is missing or lists no script elements;
                // otherwise one listed name is picked at random.
                XElement attractModeResource = GameContext.Config.GetResource("AttractModeDemoScripts");
                if (attractModeResource != null) {
                    List<string> possibleScripts = new List<string>();
                    foreach(XElement scriptName in attractModeResource.Elements("script")){
                        possibleScripts.Add(scriptName.GetRequiredStringAttribute("name"));
                    }
                    if (possibleScripts.Count > 0) {
                        // Seeded from the current tick count cast to int; with three scripts,
                        // Next(3) returns 0, 1 or 2.
                        Random rand = new Random((int)TimeSystem.UtcNow.Ticks);
                        int randomScript = rand.Next(possibleScripts.Count);
                        script = possibleScripts[randomScript];
                    }

                }
                Logs.GameView.Info("Showing Attract Mode: {0}",script);

#region Define the game script
                // This load is outside any try, so a missing or invalid script throws out of the
                // command.
                GameActionScript gameScript = GameActionScript.LoadScriptFromFile(script);
                #endregion
                gameScript.GameScriptDone += (o, et) => {
                    GameContext.CommandMgr.ExecuteCommand("ShowScreen", "TopScoresScreen");
                    GameContext.CommandMgr.ExecuteCommand("UnloadScreen", "SinglePlayerGameScreen");
                };

                ScriptedGameScreen gameScreen = new ScriptedGameScreen(gameScript);
                gameScreen.Difficulty = Pelrabex.DifficultyLevel.Normal;
                Root.SetGameScreen(gameScreen);
                // Switches with SwitchToAttractModeScreen rather than SwitchScreenEventArgs, and
                // returns to TopScoresScreen when the script is done.
                GameContext.GameScreenManager.SetCurrentScreen(new SwitchToAttractModeScreen(gameScreen.ScreenName));
            });
        }
        #endregion
        #endregion
    }
}
