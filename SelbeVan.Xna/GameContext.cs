using System;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using SelbeVan.Common;
using SelbeVan.Xna.Particles;

namespace SelbeVan.Xna
{
	/// <summary>
	/// Abstraction for XNA game context objects, so it's not tied to any other layers.
	/// Also provides global singletons to various game state managers
	/// </summary>
	public class GameContext
	{
#region Singletons

		static XnaStorage m_Storage;

		static bool m_IsInTrialMode;
		
		public static event EventHandler<EventArgs> TrialModeChanged;

#endregion

#region Construction

		/// <summary>
		/// The static constructor creates Resources and Config before any member is touched. The
		/// managers set in Initialize stay null until it runs.
		/// </summary>
		static GameContext()
		{

			Resources = new ResourceManager();

			// Specify how to instantiate all default content-bound resources
			Resources.AddConverter("Animation",
				(XElement n) =>
				{
					return AnimationLoader.LoadAnimationConfig(n);
				}
				);
			// "Sprite" and "LayeredSprite" both go through SpriteLoader.LoadConfig.
			Resources.AddConverter("Sprite",
				(XElement n) =>
				{
					return SpriteLoader.LoadConfig(n);
				}
				);
			Resources.AddConverter("LayeredSprite",
				(XElement n) =>	
				{
					return SpriteLoader.LoadConfig(n);
				}
				);
			// "Menu" and "InfoDialog" both build their config with
			// UIControlLoader.LoadUIControlConfig.
			Resources.AddConverter("Menu",
				(XElement n) =>
				{
					return UIControlLoader.LoadUIControlConfig(n);
				}
				);
			Resources.AddConverter("ParticleSystem",
				(XElement n) =>
				{
					ParticleSystemConfig config = new ParticleSystemConfig();
					config.LoadFromXML(n);
					return config;
				}
				);
			Resources.AddConverter("InfoDialog",
				(XElement n) =>
				{
					return UIControlLoader.LoadUIControlConfig(n);
				}
				);

			Config = new ConfigurationManager();
		}

		/// <summary>
		/// Must run before CommandMgr, GameScreenManager, Content, GraphicsDevice or Storage are
		/// used. Calling it again replaces every manager, and any commands registered on the
		/// previous CommandManager are lost.
		/// </summary>
		public static void Initialize(GraphicsDeviceManager gfxDevice, ContentManager contentMgr)
		{
			GraphicsDeviceMgr = gfxDevice;
			Content = contentMgr;

			CommandMgr = new CommandManager();
			GameScreenManager = new GameScreenManager();

			m_Storage = new XnaStorage();

			// Needs both CommandMgr and GameScreenManager, so it has to run after they are
			// created.
			SetupBasicGameCommands();
		}

#endregion

#region Static access

		/// <summary>
		/// Manager for interacting with game audio
		/// </summary>
		public static AudioEngineBase Audio { get; set; }

		/// <summary>
		/// Access the central command manager for triggering game commands
		/// </summary>
		public static CommandManager CommandMgr { get; private set; }

		/// <summary>
		/// Access the central configuration manager for accessing the global application
		/// configuration
		/// </summary>
		public static ResourceManager Resources { get; private set; }

		public static ConfigurationManager Config { get; private set; }

		/// <summary>
		/// Manages XNA screens for the game.
		/// </summary>
		public static GameScreenManager GameScreenManager { get; private set; }

		/// <summary>
		/// The Content pipeline manager, for accessing game assets
		/// </summary>
		public static ContentManager Content { get; private set; }
		
		/// <summary>
		/// Access the game's GraphicsDeviceManager instance
		/// </summary>
		public static GraphicsDeviceManager GraphicsDeviceMgr { get; private set; }

		/// <summary>
		/// Retrieves the graphics context for the game
		/// </summary>
		public static GraphicsDevice GraphicsDevice { get { return GraphicsDeviceMgr.GraphicsDevice; } }

		/// <summary>
		/// Provides an implementation of the abstract IStorage interface
		/// </summary>
		public static IStorage Storage { get { return m_Storage; } }

		/// <summary>
		/// Track if this is a trial mode demo or not
		/// </summary>
		public static bool IsInTrialMode 
		{
			get
			{
				return m_IsInTrialMode;
			}
			// The event fires on every assignment, even when the value is unchanged. The sender is
			// always null because the property is static.
			set
			{
				m_IsInTrialMode = value;
				if (TrialModeChanged != null)
				{
					TrialModeChanged(null, EventArgs.Empty);
				}
			}
		}

#endregion

#region Methods

		static void SetupBasicGameCommands()
		{
			// The first command parameter is the screen to switch to. A command raised with no
			// parameters fails on the index.
			CommandMgr.RegisterCommand("ShowScreen", (object s, CommandEventArgs args) =>
				{
					GameScreenManager.SetCurrentScreen(new SwitchScreenEventArgs(args.Params[0]));
				}
				);
			// A screen name that GetScreen does not find is ignored.
			CommandMgr.RegisterCommand("UnloadScreen", (object s, CommandEventArgs args) =>
				{
					IGameScreen removeScreen = GameScreenManager.GetScreen(args.Params[0]);
					if (removeScreen != null)
					{
						GameScreenManager.RemoveGameScreen(removeScreen);
					}
				}
				);
			CommandMgr.RegisterCommand("GotoPreviousScreen", (object s, CommandEventArgs args) =>
				{
					GameScreenManager.GoBackToPreviousScreen();
				}
				);
		}

#endregion

	}
}
