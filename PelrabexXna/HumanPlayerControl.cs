/*
 * Turns one controller's mapped input into player actions on each update. It reads an InputMapping
 * and calls the protected action methods of PlayerControlBase. InitializePlayerControl must be
 * given the mapping before any update, because HandleInput reads InputMap.
 */
using SelbeVan.Xna.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Pelrabex;
using SelbeVan.Xna;
using SelbeVan.Common;

namespace PelrabexXna
{
    public class HumanPlayerControl : PlayerControlBase
    {
        protected int column;

        public void InitializePlayerControl(GraphicsDevice gfxDevice, ContentManager contentManager, SpriteBatch batch, SpriteFont font,
            Player player, IGameEngine gameEngine, InputMapping mapping)
        {
            base.InitializePlayerControl(gfxDevice, contentManager, batch, font, player, gameEngine);

            InputMap = mapping;
        }

        protected override void OnUpdatePlayerActions(PlayerIndex index, GameTime gameTime)
        {
            // Any exception from input handling is logged and swallowed, so UpdatePlayer continues
            // updating the board and other controls for this frame.
            try
            {
                HandleInput(index, gameTime);
            }
            catch
            {
                Logs.GameView.Error("Error handling input");
            }
        }

        public void HandleInput(PlayerIndex index, GameTime gameTime)
        {
            // The mapping is refreshed for this frame and controller before any of its queries
            // below.
            InputMap.UpdateMapping(gameTime, index);
            int dX, dY;
            InputMap.HandleSelectionInput(out dX, out dY);

            // The selector moves only when the mapping reports a nonzero step on either axis.
            if (dX != 0 || dY != 0)
            {
                MoveSelector(dX, dY);
            }

            bool primaryActivate = InputMap.IsSwitchInputActive(InputActions.PrimaryAction);
            bool secondaryActivate = InputMap.IsSwitchInputActive(InputActions.SecondaryAction);
            // Primary takes precedence: if both actions are active in the same update, only the
            // primary one runs.
            if (primaryActivate)
            {
                DoPrimaryActivate();
            }
            else if (secondaryActivate)
            {
                DoSecondaryActivate();
            }

            // The power-up and delay-solving checks are independent of each other and of the
            // activations above, so several can fire in one update.
            if (InputMap.IsSwitchInputActive(InputActions.UseBomb))
            {
                UseBomb();
            }

            if (InputMap.IsSwitchInputActive(InputActions.DelaySolves))
            {
                ToggleDelaySolving();
            }

            if (InputMap.IsSwitchInputActive(InputActions.UseAirstrike))
            {
                UseAirstrike();
            }

            if (InputMap.IsSwitchInputActive(InputActions.UseTimeStop))
            {
                UseTimeStop();
            }
        }

        public InputMapping InputMap { get; private set; } 
    }
}
