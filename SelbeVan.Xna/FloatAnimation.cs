/*
 * Animates one float from StartingValue to EndingValue. AnimationBase owns the timing, repeats and
 * progress, and CurrentValue turns its CurrentFactor into a value by linear interpolation.
 */
using Microsoft.Xna.Framework.Graphics;

namespace SelbeVan.Xna
{
    public class FloatAnimation : AnimationBase
    {
        public FloatAnimation()
            : base()
        {
        }

        public FloatAnimation(float startingValue, float endingValue, int startOffsetMS,
            int endTimeMS, AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType,
            AnimPropertyUpdateTypeEnum updateType)
        {
            InitializeAnimation(startingValue, endingValue, startOffsetMS, endTimeMS, playType,
                numRepeats, propertyType, updateType);
        }

        /// <summary>
        /// This works like the full constructor, with numRepeats fixed at 0.
        /// </summary>
        public FloatAnimation(float startingValue, float endingValue, int startOffsetMS,
            int endTimeMS, AnimPlayEnum playType, AnimPropertyEnum propertyType,
            AnimPropertyUpdateTypeEnum updateType)
        {
            InitializeAnimation(startingValue, endingValue, startOffsetMS, endTimeMS, playType,
                0, propertyType, updateType);
        }

        /// <summary>
        /// The animation starts with no offset, does not repeat, and uses Absolute updates.
        /// </summary>
        public FloatAnimation(float startingValue, float endingValue, int endTimeMS, AnimPlayEnum playType,
            AnimPropertyEnum propertyType)
        {
            InitializeAnimation(startingValue, endingValue, 0, endTimeMS, playType,
                0, propertyType, AnimPropertyUpdateTypeEnum.Absolute);
        }

        public void InitializeAnimation(float startingValue, float endingValue, int startOffsetMS, int endTimeMS,
            AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
        {
            // Timing, repeat and property settings go to the AnimationBase overload; only the two
            // endpoints are stored here.
            InitializeAnimation(startOffsetMS, endTimeMS, playType, numRepeats, propertyType, updateType);
            StartingValue = startingValue;
            EndingValue = endingValue;
        }

        public float CurrentValue
        {
            get
            {
                // With StartingValue 10, EndingValue 30 and CurrentFactor 0.25, this gives 10 + 20
                // * 0.25 = 15. A factor of 0 yields the start value exactly, and a factor of 1
                // yields the end value.
                return StartingValue + (EndingValue - StartingValue) * CurrentFactor;
            }
        }

        public float StartingValue
        {
            get;
            private set;
        }

        public float EndingValue
        {
            get;
            private set;
        }
    }
}
