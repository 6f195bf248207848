namespace SelbeVan.Xna.Input
{
    using System;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Represents the sampling of an entire keyboard, instead of a select few keyboard button inputs.
    /// </summary>
    public class FullKeyboardInput : SwitchControlInputBase
    {
        /// <summary>
        /// Initializes a new instance of the FullKeyboardInput class.
        /// </summary>
        public FullKeyboardInput()
        {
            // Fixed 150 ms sampling period. CloneInput creates a fresh instance, so a clone gets
            // this default and no other state.
            this.SamplingPeriod = TimeSpan.FromMilliseconds(150);
        }

        /// <summary>
        /// Gets the first key that was pressed.
        /// </summary>
        public Microsoft.Xna.Framework.Input.Keys KeyPressed { get; private set; }

        /// <summary>
        /// When implemented, checks whether the sampling period has elapsed (is throttling).
        /// </summary>
        /// <param name="indices">The player indices to use for checking if a player has pressed a key.</param>
        /// <returns>True if the input is pressed/active.</returns>
        protected override bool OnCheckInput(PlayerIndex[] indices)
        {
            // Players are checked in array order and the first with any key down wins. KeyPressed
            // is the first entry of that player's pressed keys and is left unchanged when nothing
            // is pressed.
            foreach (PlayerIndex index in indices)
            {
                Microsoft.Xna.Framework.Input.Keys[] pressedKeys = Microsoft.Xna.Framework.Input.Keyboard.GetState(index).GetPressedKeys();
                if (pressedKeys != null && pressedKeys.Length > 0)
                {
                    this.KeyPressed = pressedKeys[0];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clones this input into a new input.
        /// </summary>
        /// <returns>A new IControlInput that samples the whole keyboard.</returns>
        public override IControlInput CloneInput()
        {
            return new FullKeyboardInput();
        }
    }
}
