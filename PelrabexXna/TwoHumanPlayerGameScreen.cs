/*
 * A two-player screen in which both sides are humans. The base screen calls OnCreatePlayer once
 * for each player, passing that player's input mapping, and each call returns an initialized
 * HumanPlayerControl that shares the screen's graphics, content, batch, font and game.
 */
using Pelrabex;
using SelbeVan.Common;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace PelrabexXna
{
	public class TwoHumanPlayerGameScreen : TwoPlayerGameScreen
	{
		protected override PlayerControlBase OnCreatePlayer(Player player, InputMapping mapping)
		{
			HumanPlayerControl playerControl = new HumanPlayerControl();
			playerControl.InitializePlayerControl(	m_GraphicsDevice, 
													m_ContentManager, 
													spriteBatch, 
													spriteFont, 
													player, 
													m_PuzzleGame,
													mapping);

			return playerControl;
		}

		public TwoHumanPlayerGameScreen()
		{

		}
	}
}
