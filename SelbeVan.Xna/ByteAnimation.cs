using Microsoft.Xna.Framework;

namespace SelbeVan.Xna
{
    /// <summary>
    /// Represents an animation for a byte.
    /// </summary>
    public class ByteAnimation : AnimationBase
    {
        /// <summary>
        /// Creates a new ByteAnimation.
        /// </summary>
        public ByteAnimation()
            : base()
        {

        }


        /// <summary>
        /// Creates a new ByteAnimation.
        /// </summary>
        /// <param name="startingValue">The starting value for the animation.</param>
        /// <param name="endingValue">The ending value for the animation.</param>
        /// <param name="endTimeMS">The ending time for the animation in milliseconds.</param>
        /// <param name="playType">The play type for the animation</param>
        /// <param name="propertyType">The property that this animation represents.</param>
        /// <param name="updateType">The update type for the animation.</param>
        public ByteAnimation(byte startingValue, byte endingValue, int endTimeMS, AnimPlayEnum playType, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
        {
            // Starts at time zero with no repeats; only the eight-argument overload sets a start
            // offset or repeat count.
            this.InitializeAnimation(startingValue, endingValue, 0, endTimeMS, playType, 0, propertyType, updateType);
        }

        /// <summary>
        /// Creates a new ByteAnimation.
        /// </summary>
        /// <param name="startingValue">The starting value for the animation.</param>
        /// <param name="endingValue">The ending value for the animation.</param>
        /// <param name="endTimeMS">The ending time for the animation in milliseconds.</param>
        /// <param name="playType">The play type for the animation</param>
        /// <param name="propertyType">The property that this animation represents.</param>
        public ByteAnimation(byte startingValue, byte endingValue, int endTimeMS, AnimPlayEnum playType, AnimPropertyEnum propertyType)
        {
            // Same as above, with the update type fixed to Absolute.
            this.InitializeAnimation(startingValue, endingValue, 0, endTimeMS, playType, 0, propertyType, AnimPropertyUpdateTypeEnum.Absolute);
        }

        /// <summary>
        /// Creates a new ByteAnimation.
        /// </summary>
        /// <param name="startingValue">The starting value for the animation.</param>
        /// <param name="endingValue">The ending value for the animation.</param>
        /// <param name="startOffsetMS">The starting time for the animation in milliseconds.</param>
        /// <param name="endTimeMS">The ending time for the animation in milliseconds.</param>
        /// <param name="playType">The play type for the animation</param>
        /// <param name="numRepeats">How many times we want to update() the animation</param>
        /// <param name="propertyType">The property that this animation represents.</param>
        /// <param name="updateType">The update type for the animation.</param>
        public ByteAnimation(byte startingValue, byte endingValue, int startOffsetMS, int endTimeMS, AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
        {
            this.InitializeAnimation(startingValue, endingValue, startOffsetMS, endTimeMS, playType, numRepeats, propertyType, updateType);
        }

        /// <summary>
        /// Initializes the animation.
        /// </summary>
        /// <param name="startingValue">The starting value for the animation.</param>
        /// <param name="endingValue">The ending value for the animation.</param>
        /// <param name="startOffsetMS">The starting time for the animation in milliseconds.</param>
        /// <param name="endTimeMS">The ending time for the animation in milliseconds.</param>
        /// <param name="playType">The play type for the animation</param>
        /// <param name="numRepeats">How many times we want to update() the animation</param>
        /// <param name="propertyType">The property that this animation represents.</param>
        /// <param name="updateType">The update type for the animation.</param>
        public new void InitializeAnimation(byte startingValue, byte endingValue, int startOffsetMS, int endTimeMS, AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
        {
            // Timing goes through the base overload. Its six-argument form alone would leave
            // StartingValue and EndingValue untouched, so a byte animation should use this one.
            base.InitializeAnimation(startOffsetMS, endTimeMS, playType, numRepeats, propertyType, updateType);

            // StartingValue has a public setter, unlike EndingValue, so it can change later.
            // CurrentValue reads both on every get, so a change shows at once.
            this.StartingValue = startingValue;
            this.EndingValue = endingValue;
        }


        /// <summary>
        /// Gets the current value of the animation.
        /// </summary>
        public byte CurrentValue 
        {
            get 
            {
                // Bytes promote to int before subtracting, so a falling animation gives a negative
                // diff instead of wrapping: 200 to 100 gives -100.
                float diff = EndingValue - StartingValue;
                float fResult = diff * CurrentFactor;

                // The cast truncates toward zero: 200 to 100 at factor 0.5 gives 150, and 10 to 11
                // at 0.5 gives 10.5, read as 10. A rising animation therefore reaches its end
                // value only at factor 1.
                return (byte) (StartingValue + fResult);
            }
        }

        /// <summary>
        /// Gets the StartingValue of the animation.
        /// </summary>
        public byte StartingValue { get; set; }


        /// <summary>
        /// Gets the EndingValue of the animation.
        /// </summary>
        public byte EndingValue { get; private set; }

    }
}
