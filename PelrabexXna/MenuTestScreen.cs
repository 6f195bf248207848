/*
 * A screen that loads the MainMenu dialog from resources and pushes it onto a MenuStack. Each
 * frame it passes update and draw to that stack, drawing inside a sprite batch scaled by
 * m_ScaleFactor. The stack is created in the constructor but has no menu or font until OnLoad
 * runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using SelbeVan.Xna;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace PelrabexXna
{
    public class MenuTestScreen : GameScreenBase
    {
        public MenuTestScreen()
        {
            m_MenuStack = new MenuStack();
        }

        public override string ScreenName
        {
            get 
            {
                return "MenuTestScreen";
            }
        }

        #region Lifetime

        protected override void OnLoad()
        {

            spriteBatch = new SpriteBatch(m_GraphicsDevice);
            spriteFont = m_ContentManager.Load<SpriteFont>("BigFont");

            // The loaded control is cast to DialogControl, so the MainMenu resource must describe
            // a dialog.
            DialogControl mainMenu = (DialogControl)UIControlLoader.LoadUIControl(GameContext.Resources.GetResource<DialogControlConfig>("MainMenu"), spriteFont);

            m_MenuStack.PushMenu(mainMenu);
            m_MenuStack.Font = spriteFont;

          

        }

        public override void OnClear()
        {
            m_GraphicsDevice.Clear(Color.Blue);
        }
        public override void OnUpdate(GameTime gameTime)
        {
            base.OnUpdate(gameTime);

            m_MenuStack.Update(gameTime);
     
        }

        public override void OnDraw()
        {
            base.OnDraw();
          
            // The scale transform lets the menu stack draw in unscaled coordinates.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, Matrix.CreateScale(m_ScaleFactor));

            m_MenuStack.DrawDuringSpriteBatch(spriteBatch);
      
            spriteBatch.End();
        }


        #endregion

        #region Resources

        SpriteBatch spriteBatch;
        SpriteFont spriteFont;


        #endregion

        #region Controls

       
        MenuStack m_MenuStack;

        #endregion
    }
}
