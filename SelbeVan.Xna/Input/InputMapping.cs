namespace SelbeVan.Xna.Input
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using SelbeVan.Common;

    /// <summary>
    /// Represents a series of inputs, which collectively define one and only one of the following: keyboard, gamepad,
    /// or touch input.
    /// </summary>
    public class InputMapping
    {
        /// <summary>
        /// Only set when a switch input fires. Range checks leave it unchanged.
        /// </summary>
        public PlayerIndex LastPlayerIndexInput { get; protected set; }

        /// <summary>
        /// A dictionary mapping inputs to their respective control input instances.
        /// </summary>
        private Dictionary<InputActions, List<IControlInput>> m_Mappings;

        /// <summary>
        /// Creates a new instance of the InputMapping class.
        /// </summary>
        public InputMapping()
        {
            this.m_Mappings = new Dictionary<InputActions, List<IControlInput>>();
        }

        /// <summary>
        /// A shortcut for checking if the appropriate keys/buttons are pressed for selection input (can be analog
        /// input, but typically is not for selection).
        /// </summary>
        /// <param name="xAmount">Reference to new x-selection amount.</param>
        /// <param name="yAmount">Reference to new y-selection amount.</param>
        public void HandleSelectionInput(out int xAmount, out int yAmount)
        {
            this.HandleXSelectionInput(out xAmount);
            this.HandleYSelectionInput(out yAmount);
        }

        /// <summary>
        /// A shortcut for checking if the appropriate keys/buttons are pressed for selection input on the Y axis.
        /// (can be analog input, but typically is not for selection).
        /// </summary>
        /// <param name="yAmount">Reference to new y-selection amount.</param>
        public void HandleYSelectionInput(out int yAmount)
        {
            yAmount = 0;

            float result;
            // The analog value is truncated toward zero, so 0.9 gives 0. A stick only moves the
            // selection at a full ±1.0 or when saturated.
            bool hasAnalogInput = this.IsRangeInputActive(InputActions.MoveSelectorY, out result);

            if (hasAnalogInput)
            {
                yAmount = (int)result;
            }

            bool hasUpInput = this.IsSwitchInputActive(InputActions.MoveSelectorUp);
            if (hasUpInput)
            {
                // Up counts -1 and Down +1, stacked on the analog part. Stick 1.0 plus Down gives
                // 2, and Up with Down together cancel out.
                --yAmount;
            }

            bool hasDownInput = this.IsSwitchInputActive(InputActions.MoveSelectorDown);
            if (hasDownInput)
            {
                ++yAmount;
            }
        }

        /// <summary>
        /// A shortcut for checking if the appropriate keys/buttons are pressed for selection input on the X axis.
        /// (can be analog input, but typically is not for selection).
        /// </summary>
        /// <param name="xAmount">Reference to new x-selection amount.</param>
        public void HandleXSelectionInput(out int xAmount)
        {
            xAmount = 0;

            float result;
            // Same rules as the Y axis: truncated analog value, Left -1, Right +1.
            bool hasAnalogInput = this.IsRangeInputActive(InputActions.MoveSelectorX, out result);

            if (hasAnalogInput)
            {
                xAmount = (int)result;
            }

            bool hasLeftInput = this.IsSwitchInputActive(InputActions.MoveSelectorLeft);
            if (hasLeftInput)
            {
                --xAmount;
            }

            bool hasRightInput = this.IsSwitchInputActive(InputActions.MoveSelectorRight);
            if (hasRightInput)
            {
                ++xAmount;
            }
        }

        /// <summary>
        /// Check to see if a switch input is activated/pressed.
        /// </summary>
        /// <param name="inputAction">The input to poll.</param>
        /// <returns>True if poked/low pressed.</returns>
        public bool IsSwitchInputActive(InputActions inputAction)
        {
            bool result;
            return this.IsSwitchInputActive(inputAction, out result);
        }

        /// <summary>
        /// Check to see if a switch input is activated/pressed.
        /// </summary>
        /// <param name="inputAction">The input to poll.</param>
        /// <param name="result">Reference to the result variable.</param>
        /// <returns>True if pressed.</returns>
        public bool IsSwitchInputActive(InputActions inputAction, out bool result)
        {
            // The first ready input reporting true wins, and later inputs for the action are not
            // examined.
            var mappings = this.GetMappings(inputAction);
            if (mappings != null)
            {
                for (int i = 0; i < mappings.Count(); ++i)
                {
                    var input = mappings.ElementAt(i) as ISwitchControlInput;
                    if (input != null && input.IsReady && input.SampledValue)
                    {
                        this.LastPlayerIndexInput = input.LastPlayerIndexInput;
                        result = true;
                        return true;
                    }
                }
            }

            result = false;
            return false;
        }

        /// <summary>
        /// Updates all of the mappings.
        /// </summary>
        /// <param name="gameTime">Game Time (crazy I know).</param>
        /// <param name="indices">The player indices to check for inputs.</param>
        public void UpdateMapping(GameTime gameTime, params PlayerIndex[] indices)
        {
            // Relies on InputActions running contiguously from 0 up to NumActions. Mappings on
            // values at or past NumActions never get CheckInput.
            int len = (int)InputActions.NumActions;
            for (int i = 0; i < len; ++i)
            {
                IEnumerable<IControlInput> mappings = this.GetMappings((InputActions)i);
                if (mappings != null)
                {
                    foreach (IControlInput controlInput in mappings)
                    {
                        controlInput.CheckInput(gameTime, indices);
                    }
                }
            }
        }

        /// <summary>
        /// Resets all of the mappings to a cleared state.
        /// </summary>
        public void ResetMapping()
        {
            int len = (int)InputActions.NumActions;
            for (int i = 0; i < len; ++i)
            {
                IEnumerable<IControlInput> mappings = this.GetMappings((InputActions)i);
                if (mappings != null)
                {
                    foreach (IControlInput controlInput in mappings)
                    {
                        controlInput.ResetInput();
                    }
                }
            }
        }

        /// <summary>
        /// Check to see if a range input is activated.
        /// </summary>
        /// <param name="inputAction">The input to poll.</param>
        /// <param name="result">Reference to the result variable.</param>
        /// <returns>True if poked.</returns>
        public bool IsRangeInputActive(InputActions inputAction, out float result)
        {
            // Returns true when any ready range input exists, even if it sits inside its dead zone
            // and result stays 0. A later ready input outside its dead zone overwrites an earlier
            // value. A later one inside the dead zone leaves the earlier value in place.
            bool hasInput = false;
            result = 0.0f;
            var mappings = this.GetMappings(inputAction);
            if (mappings != null)
            {
                for (int i = 0; i < mappings.Count(); ++i)
                {
                    var input = mappings.ElementAt(i) as IRangeControlInput;
                    if (input != null && input.IsReady)
                    {
                        hasInput = true;
                        if (input.IsAbsolute)
                        {
                            // Absolute inputs skip the dead zone and threshold and pass through
                            // unchanged.
                            result = input.SampledValue;
                        }
                        else if (input.SampledValue > input.DeadZone)
                        {
                            result = input.SampledValue;
                            // Example with DeadZone 0.2 and Threshold 0.8: 0.1 gives 0, 0.5 gives
                            // 0.5, and 0.9 gives 1.0 when saturating or 0.8 when not. Negative
                            // values mirror this.
                            if (result > input.Threshold)
                            {
                                if (input.ShouldSaturateAfterThreshold)
                                {
                                    result = 1.0f;
                                }
                                else
                                {
                                    result = input.Threshold;
                                }
                            }
                        }
                        else if (input.SampledValue < -input.DeadZone)
                        {
                            result = input.SampledValue;
                            if (result < -input.Threshold)
                            {
                                if (input.ShouldSaturateAfterThreshold)
                                {
                                    result = -1.0f;
                                }
                                else
                                {
                                    result = -input.Threshold;
                                }
                            }
                        }
                    }
                }
            }

            return hasInput;
        }

        /// <summary>
        /// Every input goes through CloneInput, so the copy's inputs keep their own state.
        /// LastPlayerIndexInput is not carried over and stays at its default.
        /// </summary>
        public InputMapping DuplicateMapping()
        {
            InputMapping duplicate = new InputMapping();
            foreach (InputActions action in this.m_Mappings.Keys)
            {
                foreach (IControlInput input in this.m_Mappings[action])
                {
                    IControlInput clonedInput = input.CloneInput();
                    duplicate.AddMapping(action, clonedInput);
                }
            }

            return duplicate;
        }

        /// <summary>
        /// Gets the mappings for a given input (which should return a single control input instance).
        /// </summary>
        /// <param name="inputAction">The input action to search for.</param>
        /// <returns>The control input instances.</returns>
        public IEnumerable<IControlInput> GetMappings(InputActions inputAction)
        {
            // Unmapped actions give null, not an empty sequence, so callers must check for null.
            return this.m_Mappings.ContainsKey(inputAction) ? this.m_Mappings[inputAction] : null;
        }

        /// <summary>
        /// Adds a new mapping to an input action.
        /// </summary>
        /// <param name="action">The input action to add the input from.</param>
        /// <param name="controlInput">The input specified by the control input to use to bind this mapping.</param>
        public void AddMapping(InputActions action, IControlInput controlInput)
        {
            if (!this.m_Mappings.ContainsKey(action))
            {
                this.m_Mappings.Add(action, new List<IControlInput>());
            }

            // No duplicate check. The same input added twice is polled twice.
            this.m_Mappings[action].Add(controlInput);
        }

        /// <summary>
        /// Loads this input mapping from xml.
        /// </summary>
        /// <param name="node">Node of the XML describing all of the mapping info.</param>
        public void LoadFromXml(XElement node)
        {
            // The attribute must exist and name a PlayerIndex (any case), or loading throws before
            // any child is read.
            Enum.Parse(typeof(PlayerIndex), XmlHelpers.GetRequiredStringAttribute(node, "playerIndex"), true);
            foreach (XElement element in node.Elements())
            {
                // The action name is matched case-insensitively, but element names below are
                // matched exactly.
                InputActions action = (InputActions)Enum.Parse(typeof(InputActions), XmlHelpers.GetRequiredStringAttribute(element, "action"), true);
                string inputType = element.Name.LocalName;
                if (inputType.Equals("GamePadThumbStick"))
                {
                    GamePadThumbstickRangeControlInput input = new GamePadThumbstickRangeControlInput();
                    input.LoadFromXML(element);
                    this.AddMapping(action, input);
                }
                else if (inputType.Equals("GamePadButton"))
                {
                    GamePadButtonSwitchControlInput input = new GamePadButtonSwitchControlInput();
                    input.LoadFromXML(element);
                    this.AddMapping(action, input);
                }
                else if (inputType.Equals("Key"))
                {
                    KeyboardSwitchControlInput input = new KeyboardSwitchControlInput();
                    input.LoadFromXML(element);
                    this.AddMapping(action, input);
                }
                else
                {
                    // Children read before an unknown element stay added, so a failed load leaves
                    // a partial mapping.
                    throw new System.NotSupportedException(string.Format("Unknown input mapping attempted to be loaded: {0}", inputType));
                }
            }
        }
    }
}
