/*
 * Pause screen that draws the title screen's shared background, a pause logo and a menu stack.
 * OnLoad builds the content, and it must run before OnActivated, which uses the menu stack. Each
 * time the screen is activated, it either shows a dialog passed in the switch arguments or resets
 * to the base menu. It then switches to menu music and sets the gamer presence.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using SelbeVan.Common;

namespace PelrabexXna
{
    public class PausedScreen : GameScreenBase
    {
        #region Content
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;
        ISprite m_TitleLogo;
        MenuStack m_MenuStack;
        #endregion

        public override string ScreenName { get { return "PausedScreen"; } }

        protected override void OnActivated(SwitchScreenEventArgs args)
        {
            // Switch arguments that carry a dialog replace the whole stack, so only that dialog is
            // shown.
            if (args is ShowMenuSwitchScreenEventArgs)
            {
                ShowMenuSwitchScreenEventArgs menuArgs = args as ShowMenuSwitchScreenEventArgs;

                m_MenuStack.Clear();
                m_MenuStack.PushMenu(menuArgs.Dialog);
            }
            else
            {
                // Any other activation returns to the base menu with its first item selected.
                m_MenuStack.PopTillBase();
                m_MenuStack.TopMenu.SetSelectedItem(0);
            }

            PelrabexGame.Audio.PlayMenuMusic();
            PelrabexGame.Root.SetPresenceInfo(GamerPresenceMode.AtMenu);

            base.OnActivated(args);
        }

        protected override void OnLoad()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(m_GraphicsDevice);

            spriteFont = m_ContentManager.Load<SpriteFont>("BigFont");
            m_MenuStack = new MenuStack();
            m_MenuStack.Font = spriteFont;

            m_TitleLogo = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("PauseLogo"));
            m_TitleLogo.LoadContent(m_ContentManager);

            DialogControl dialog = (DialogControl)UIControlLoader.LoadUIControl(
                GameContext.Resources.GetResource<DialogControlConfig>("ConfirmExitMenu"),
                spriteFont);

            // The confirm-exit dialog is only registered with UIControlLoader here; it is not
            // pushed onto the menu stack.
            UIControlLoader.AddControl(dialog);

        }

        public override void OnUpdate(GameTime gameTime)
        {
            // When no controller is mapped to player 0, every controller is polled so that any pad
            // can drive the menu.
            if (!InputManager.IsPlayerExplicitlyMapped(0))
            {
                InputManager.CheckAllControllersForInput();
            }
                

            // The background sprite belongs to TitleScreen, and this screen advances it while it
            // is active.
            TitleScreen.SharedBackground.UpdateSprite(gameTime);
            m_TitleLogo.UpdateSprite(gameTime);
            m_MenuStack.Update(gameTime);

            base.OnUpdate(gameTime);
        }

        public override void OnDraw()
        {
            base.OnDraw();

            // The scale matrix resizes everything drawn by m_ScaleFactor, for example 0.5 halves
            // it.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, Matrix.CreateScale(m_ScaleFactor));

            TitleScreen.SharedBackground.DrawSpriteDuringSpriteBatch(spriteBatch);
            m_MenuStack.DrawDuringSpriteBatch(spriteBatch);
            // Drawn last, so the logo sits on top of the background and menu.
            m_TitleLogo.DrawSpriteDuringSpriteBatch(spriteBatch);

            spriteBatch.End();
        }
    }
}
