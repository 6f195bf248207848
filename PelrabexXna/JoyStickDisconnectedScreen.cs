/*
 * Shown while player one's gamepad is disconnected: the screen clears to light blue and draws a
 * yellow prompt. Every update polls the pad and switches to the screen named PausedScreen once the
 * pad reports connected.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SelbeVan.Xna.Input;
using SelbeVan.Xna;

namespace PelrabexXna
{
	public class JoyStickDisconnectedScreen : GameScreenBase
	{

		DialogControl m_DialogControl;
		
		/// <summary>
		/// Text position in unscaled coordinates; the scale matrix built in OnDraw maps it onto the
		/// actual screen.
		/// </summary>
		Vector2 offset = new Vector2 (720, 540);
		SpriteBatch spriteBatch;		
		SpriteFont spriteFont;
			
		public override string ScreenName
		{
			get{return "JoyStickDisconnectedScreen";}
			
		}		
		
				
		
		protected override void OnLoad ()
		{
			spriteBatch	= new SpriteBatch (m_GraphicsDevice);
			spriteFont	= m_ContentManager.Load<SpriteFont>("PointFont");
		}
		
		public override void OnUpdate (GameTime gameTime)
		{
			if(GamePad.GetState(InputManager.PlayerOne).IsConnected)
			{
				SwitchToScreen("PausedScreen");
			}
			
				
			base.OnUpdate (gameTime);
		}

		public override void OnDraw ()
		{
			base.OnDraw ();
			
			Matrix matrix = Matrix.CreateScale(m_ScaleFactor);
			// Immediate mode with the scale matrix draws the one string at offset × m_ScaleFactor.
			spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied, null, null, null, null, matrix);
			spriteBatch.DrawString(spriteFont, "Please connect a joystick.", offset, Color.Yellow);
			spriteBatch.End();
		}

		public override void OnClear ()
		{
			m_GraphicsDevice.Clear(Color.LightBlue);
		}
	}
}
