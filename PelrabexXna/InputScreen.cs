/*
 * A screen that shows one background image and returns to the previous screen when the player
 * presses the back, primary or options action. Until player 0 is explicitly mapped, every update
 * polls all controllers for input. Drawing uses one sprite batch scaled by m_ScaleFactor.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using SelbeVan.Xna;
using Microsoft.Xna.Framework.GamerServices;
using SelbeVan.Xna.Input;

namespace PelrabexXna
{
    public class InputScreen : GameScreenBase
    {
        public override string ScreenName
        {
            get 
            {
                return "InputScreen";
            }
        }

        #region Resources

        SpriteBatch spriteBatch;
        SpriteFont spriteFont;
        private ISprite m_Background;

        #endregion

        #region Lifetime

        protected override void OnLoad()
        {
            spriteBatch = new SpriteBatch(m_GraphicsDevice);
            spriteFont = m_ContentManager.Load<SpriteFont>("MenuFont");

            m_Background = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("InputScreen"));
            m_Background.LoadContent(this.m_ContentManager);
            // The position is computed from the sprite's scaled size, so LoadContent must run
            // first; for a sprite that is 400 by 200 after scaling, it comes to (1720, 980).
            m_Background.Position = new Vector2(1920 - m_Background.ScaledWidth / 2, 1080 - m_Background.ScaledHeight / 2);


            base.OnLoad();
           
        }

        protected override void OnActivated(SwitchScreenEventArgs args)
        {
            base.OnActivated(args);
            PelrabexGame.Root.SetPresenceInfo((GamerPresenceMode)46);
            
        }

        /// <summary>
        /// Any one of the three actions goes back; all three are read every frame, even after one
        /// is found.
        /// </summary>
        public override void OnUpdate(GameTime gameTime)
        {
            if (!InputManager.IsPlayerExplicitlyMapped(0))
            {
                InputManager.CheckAllControllersForInput();
            }

            bool backInput;
            bool simpleStartInput;
            bool simpleSelectInput;
            InputManager.MenuMapping.IsSwitchInputActive(InputActions.SecondaryAction, out backInput);
            InputManager.MenuMapping.IsSwitchInputActive(InputActions.PrimaryAction, out simpleSelectInput);
            InputManager.MenuMapping.IsSwitchInputActive(InputActions.ShowOptions, out simpleStartInput);

            if (backInput || simpleSelectInput || simpleStartInput)
            {
                PelrabexGame.GoBack();
            }
         
            m_Background.UpdateSprite(gameTime);
        }

        public override void OnClear()
        {
            m_GraphicsDevice.Clear(Color.Blue);
        }

        public override void OnDraw()
        {
            base.OnDraw();

            // m_ScaleFactor is applied as a transform, so sprite positions stay in the screen's
            // own coordinates.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, Matrix.CreateScale(m_ScaleFactor));

            m_Background.DrawSpriteDuringSpriteBatch(spriteBatch);
  
           

            spriteBatch.End();
        }


        #endregion
    }
}
