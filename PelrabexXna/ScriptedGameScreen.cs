using System.Linq;
using Pelrabex;
using SelbeVan.Common;
using SelbeVan.Xna;

namespace PelrabexXna
{
	/// <summary>
	/// A single player game whose player plays back a GameActionScript,
	/// with the script's random seed and starting level.
	/// </summary>
	public class ScriptedGameScreen : SinglePlayerGameScreen
	{
		private GameActionScript m_GameActionScript;

		public ScriptedGameScreen(GameActionScript script)
		{
			m_GameActionScript = script;
		}

		/// <summary>
		/// Uses the recorded seed instead of the clock, so random sequences match the recording.
		/// </summary>
		protected override void SetupRandomizerStream()
		{
			m_RandomNumStreamSeed = m_GameActionScript.RandomSeed;
			m_RandStream = new RandomNumStream(m_RandomNumStreamSeed);

			XmlHelpers.SetRandomizer(m_RandStream);
		}

		protected override void OnLoadFirstLevel()
		{
			// Must be set before base.OnLoadFirstLevel so the first level loaded is the recorded
			// one.
			m_PuzzleGame.StartingLevel = m_GameActionScript.StartingLevel;
			base.OnLoadFirstLevel();
		}

		protected override void OnCreatePlayer()
		{
			ScriptedPlayerControl player = new ScriptedPlayerControl();

			player.InitializePlayerControl(	m_GraphicsDevice,
											m_ContentManager,
											spriteBatch,
											spriteFont,
											m_PuzzleGame.Players.ElementAt(0),
											m_PuzzleGame,
											m_GameActionScript);

			m_PlayerControl = player;
		}
	}

	/// <summary>
	/// Switches to a scripted game that plays as the attract-mode demo.
	/// </summary>
	public class SwitchToAttractModeScreen : SwitchScreenEventArgs
	{
		public SwitchToAttractModeScreen(string screenName)
			: base(screenName)
		{
		}
	}
}
