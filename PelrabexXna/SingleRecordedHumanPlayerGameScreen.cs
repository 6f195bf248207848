/*
 * A single-player screen whose player is a RecordingHumanPlayer. The StartingLevel property set on
 * the screen is passed both to the game engine and to that player.
 */
using System.Linq;
using Pelrabex;
using SelbeVan.Common;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace PelrabexXna
{
	public class SingleRecordedHumanPlayerGameScreen : SinglePlayerGameScreen
	{
		public int StartingLevel
		{
			get;
			set;
		}

		protected override void OnLoadFirstLevel()
		{
			// The level is copied into the engine before the base call loads the first level, so
			// the game starts at the chosen level.
			m_PuzzleGame.StartingLevel = StartingLevel;
			base.OnLoadFirstLevel();
		}

		protected override void OnCreatePlayer()
		{ 
			// The player is given the same starting level and the screen's random stream seed.
			RecordingHumanPlayer player = new RecordingHumanPlayer(StartingLevel, m_RandomNumStreamSeed);

			player.InitializePlayerControl(	m_GraphicsDevice, 
											m_ContentManager, 
											spriteBatch, 
											spriteFont, 
											m_PuzzleGame.Players.ElementAt(0), 
											m_PuzzleGame,
											InputManager.DefaultMapping);

			m_PlayerControl = player;
		}
		
		public SingleRecordedHumanPlayerGameScreen()
		{

		}
	}
}
