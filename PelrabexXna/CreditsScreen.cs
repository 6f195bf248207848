/*
 * Shows one background sprite, read from the "CreditsScreen" resource, until a menu action sends
 * the game back to the title screen. OnLoad builds the sprite batch and sprite, so it must run
 * before OnUpdate and OnDraw use them. OnActivated starts the menu music. Each update first polls
 * all controllers while player 0 has no explicit mapping, then checks the three menu actions, and
 * then advances the sprite.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;

namespace PelrabexXna
{
    /// <summary>
    /// Shows the credits picture; any menu key returns to the title.
    /// </summary>
    public class CreditsScreen : GameScreenBase
    {
        public override string ScreenName
        {
            get
            {
                return "CreditsScreen";
            }
        }

        #region Resources

        SpriteBatch spriteBatch;
        private ISprite m_Background;

        #endregion

        #region Lifetime

        protected override void OnLoad()
        {
            spriteBatch = new SpriteBatch(m_GraphicsDevice);

            m_Background = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("CreditsScreen"));
            m_Background.LoadContent(this.m_ContentManager);
            // The position comes from 1920, 1080 and the sprite's scaled size: a 1920×1080 sprite
            // at scale 1 gets (960, 540). OnDraw's m_ScaleFactor matrix then scales these
            // coordinates.
            m_Background.Position = new Vector2(1920 - m_Background.ScaledWidth / 2, 1080 - m_Background.ScaledHeight / 2);

            base.OnLoad();
        }

        protected override void OnActivated(SwitchScreenEventArgs args)
        {
            base.OnActivated(args);
            PelrabexGame.Audio.PlayMenuMusic();
        }

        public override void OnUpdate(GameTime gameTime)
        {
            if (!InputManager.IsPlayerExplicitlyMapped(0))
            {
                InputManager.CheckAllControllersForInput();
            }

            // Secondary, primary and options actions all issue the same ShowScreen command, by
            // screen name, through the command manager.
            if (InputManager.MenuMapping.IsSwitchInputActive(InputActions.SecondaryAction) ||
                InputManager.MenuMapping.IsSwitchInputActive(InputActions.PrimaryAction) ||
                InputManager.MenuMapping.IsSwitchInputActive(InputActions.ShowOptions))
            {
                GameContext.CommandMgr.ExecuteCommand("ShowScreen", "TitleScreen");
            }

            // The sprite is updated on every frame, including the frame that requests the title
            // screen.
            m_Background.UpdateSprite(gameTime);
        }

        public override void OnClear()
        {
            m_GraphicsDevice.Clear(Color.Black);
        }

        public override void OnDraw()
        {
            base.OnDraw();

            // Coordinates are multiplied by m_ScaleFactor through the batch's transform. The
            // sprite is drawn after base.OnDraw, so it lands over whatever the base draws.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, Matrix.CreateScale(m_ScaleFactor));
            m_Background.DrawSpriteDuringSpriteBatch(spriteBatch);
            spriteBatch.End();
        }

        #endregion
    }
}
