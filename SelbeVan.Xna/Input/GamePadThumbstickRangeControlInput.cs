namespace SelbeVan.Xna.Input
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using SelbeVan.Common;

    /// <summary>
    /// A thumb stick on the gamepad that can be tilt in more than simply up down left right directions (if I had my
    /// way, the world would have this but for now only the Xbox 360 does).
    /// </summary>
    public class GamePadThumbstickRangeControlInput : RangeControlInputBase
    {
        /// <summary>
        /// The axis value for the thumb stick.
        /// </summary>
        private GamePadThumbstickVectors m_WhichThumbStickAxis;

        /// <summary>
        /// Gets or sets the axis to sample from.
        /// </summary>
        public GamePadThumbstickVectors ThumbStickAxis
        {
            get
            {
                return this.m_WhichThumbStickAxis;
            }

            internal set
            {
                this.m_WhichThumbStickAxis = value;
            }
        }

        /// <summary>
        /// Initializes this control input instance.
        /// </summary>
        /// <param name="whichAxis">Axis to sample from.</param>
        public void InitializeGamePadThumbstickRangeControlInput(GamePadThumbstickVectors whichAxis)
        {
            this.m_WhichThumbStickAxis = whichAxis;
        }

        /// <summary>
        /// When implemented, checks whether the sampling period has elapsed (is throttling).
        /// </summary>
        /// <param name="indices">The array of gamepads to sample from.</param>
        /// <returns>True if the input is pressed/active.</returns>
        protected override bool OnCheckInput(PlayerIndex[] indices)
        {
            foreach (PlayerIndex index in indices)
            {
                float value = 0.0f;

                // An axis value outside these four cases leaves the sample at 0.
                switch (this.m_WhichThumbStickAxis)
                {
                    case GamePadThumbstickVectors.LeftThumbstickXAxis:
                        value = GamePad.GetState(index).ThumbSticks.Left.X;
                        break;

                    case GamePadThumbstickVectors.LeftThumbstickYAxis:
                        value = GamePad.GetState(index).ThumbSticks.Left.Y;
                        break;

                    case GamePadThumbstickVectors.RightThumbstickXAxis:
                        value = GamePad.GetState(index).ThumbSticks.Right.X;
                        break;

                    case GamePadThumbstickVectors.RightThumbstickYAxis:
                        value = GamePad.GetState(index).ThumbSticks.Right.Y;
                        break;
                }

                // Overwritten for every player checked. When one passes the dead zone it holds
                // that player's value; otherwise it holds the last player's value.
                this.m_SampledValue = value * this.SampleScale;
                // Clamps the scaled value to [-Threshold, Threshold]. Raw 0.8 with SampleScale 2
                // and Threshold 1 gives 1.6, clamped to 1.
                if (this.ShouldSaturateAfterThreshold)
                {
                    if (this.m_SampledValue < -this.Threshold)
                    {
                        this.m_SampledValue = -this.Threshold;
                    }
                    else if (this.m_SampledValue > this.Threshold)
                    {
                        this.m_SampledValue = this.Threshold;
                    }
                }

                // The dead zone compares the raw stick value before scaling and clamping, so
                // SampleScale and Threshold do not change when the input counts as active.
                if (Math.Abs(value) > this.DeadZone)
                {
                    this.LastPlayerIndexInput = index;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Loads in the thumb stick axis, dead zone, and threshold from XML.
        /// </summary>
        /// <param name="node">The XML node from which to load the data.</param>
        public void LoadFromXML(System.Xml.Linq.XElement node)
        {
            // Only "stick" is required. The rest default to dead zone 0, threshold 1, scale 1 and
            // a 20 ms sampling period.
            string thumbStickVector = XmlHelpers.GetRequiredStringAttribute(node, "stick");
            this.m_WhichThumbStickAxis = InputHelpers.ParseThumbstickVectorFromString(thumbStickVector);
            this.DeadZone = XmlHelpers.GetFloatAttribute(node, "deadZone", 0.0f);
            this.Threshold = XmlHelpers.GetFloatAttribute(node, "threshold", 1.0f);
            this.SampleScale = XmlHelpers.GetFloatAttribute(node, "sampleScale", 1.0f);
            this.SamplingPeriod = TimeSpan.FromMilliseconds(XmlHelpers.GetIntAttribute(node, "samplingPeriodMS", 20));
            this.ShouldSaturateAfterThreshold = XmlHelpers.GetBoolAttribute(node, "shouldUseThreshold");
            this.IsInverted = XmlHelpers.GetBoolAttribute(node, "isInverted");
        }

        /// <summary>
        /// Clones this input into a new input.
        /// </summary>
        /// <returns>A new IControlInput that is a copy of this.</returns>
        public override IControlInput CloneInput()
        {
            GamePadThumbstickRangeControlInput input = new GamePadThumbstickRangeControlInput();
            CopyParamsTo(input);
            return input;
        }

        /// <summary>
        /// Copies all of the params from this Input and sets them in the input parameter.
        /// </summary>
        /// <param name="input">The input to set these params in.</param>
        protected void CopyParamsTo(GamePadThumbstickRangeControlInput input)
        {
            // The base copies the shared range parameters; the axis is the only field this class
            // adds.
            base.CopyParamsTo(input);
            input.ThumbStickAxis = this.ThumbStickAxis;
        }
    }
}
