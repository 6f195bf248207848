using Microsoft.Xna.Framework;

namespace SelbeVan.Xna
{
    /// <summary>
    /// Represents an animation for a Rectangle.
    /// </summary>
    public class RectangleAnimation : AnimationBase
    {
        /// <summary>
        /// The CurrentValue for the rectangle.
        /// </summary>
        private Rectangle m_Value = new Rectangle();


        /// <summary>
        /// Creates a new RectangleAnimation.
        /// </summary>
        public RectangleAnimation()
            : base()
        {

        }


        /// <summary>
        /// Creates a new RectangleAnimation.
        /// </summary>
        /// <param name="startingValue">The starting value for the animation.</param>
        /// <param name="endingValue">The ending value for the animation.</param>
        /// <param name="endTimeMS">The ending time for the animation in milliseconds.</param>
        /// <param name="playType">The play type for the animation</param>
        /// <param name="propertyType">The property that this animation represents.</param>
        /// <param name="updateType">The update type for the animation.</param>
        public RectangleAnimation(Rectangle startingValue, Rectangle endingValue, int endTimeMS, AnimPlayEnum playType, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
        {
            // Starts at time zero with no repeats; the eight-argument overload sets offset and
            // repeat count.
            this.InitializeAnimation(startingValue, endingValue, 0, endTimeMS, playType, 0, propertyType, updateType);
        }

        /// <summary>
        /// Creates a new RectangleAnimation.
        /// </summary>
        /// <param name="startingValue">The starting value for the animation.</param>
        /// <param name="endingValue">The ending value for the animation.</param>
        /// <param name="endTimeMS">The ending time for the animation in milliseconds.</param>
        /// <param name="playType">The play type for the animation</param>
        /// <param name="propertyType">The property that this animation represents.</param>
        public RectangleAnimation(Rectangle startingValue, Rectangle endingValue, int endTimeMS, AnimPlayEnum playType, AnimPropertyEnum propertyType)
        {
            // Update type defaults to Absolute.
            this.InitializeAnimation(startingValue, endingValue, 0, endTimeMS, playType, 0, propertyType, AnimPropertyUpdateTypeEnum.Absolute);
        }

        /// <summary>
        /// Creates a new RectangleAnimation.
        /// </summary>
        /// <param name="startingValue">The starting value for the animation.</param>
        /// <param name="endingValue">The ending value for the animation.</param>
        /// <param name="startOffsetMS">The starting time for the animation in milliseconds.</param>
        /// <param name="endTimeMS">The ending time for the animation in milliseconds.</param>
        /// <param name="playType">The play type for the animation</param>
        /// <param name="numRepeats">How many times we want to update() the animation</param>
        /// <param name="propertyType">The property that this animation represents.</param>
        /// <param name="updateType">The update type for the animation.</param>
        public RectangleAnimation(Rectangle startingValue, Rectangle endingValue, int startOffsetMS, int endTimeMS, AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
        {
            // Only constructor that passes a start offset and repeat count through.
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
        public new void InitializeAnimation(Rectangle startingValue, Rectangle endingValue, int startOffsetMS, int endTimeMS, AnimPlayEnum playType, int numRepeats, AnimPropertyEnum propertyType, AnimPropertyUpdateTypeEnum updateType)
        {
            // Timing goes through the base overload, which does not touch the rectangles; this
            // overload stores them as well.
            base.InitializeAnimation(startOffsetMS, endTimeMS, playType, numRepeats, propertyType, updateType);

            this.StartingValue = startingValue;
            this.EndingValue = endingValue;
        }


        /// <summary>
        /// Gets the StartingValue of the animation.
        /// </summary>
        public Rectangle StartingValue { get; private set; }


        /// <summary>
        /// Gets the EndingValue of the animation.
        /// </summary>
        public Rectangle EndingValue { get; private set; }


        /// <summary>
        /// Gets the current value of the animation.
        /// </summary>
        public Rectangle CurrentValue 
        {
            // Rectangle is a struct, so the reused m_Value field is returned as a copy. Callers
            // changing the result do not affect later reads, and each get recomputes all four
            // fields.
            get 
            {
                // Each component is interpolated on its own and cast to int, which truncates
                // toward zero: X from 0 to 5 at factor 0.5 gives 2.5, read as 2; from 0 to -5 it
                // gives -2.
                m_Value.X = (int) (StartingValue.X + (EndingValue.X - StartingValue.X) * CurrentFactor);
                m_Value.Y = (int) (StartingValue.Y + (EndingValue.Y - StartingValue.Y) * CurrentFactor);
                // Width and Height follow the same rule, so a rectangle growing from 10 to 20 wide
                // reads 14 at factor 0.45, since 14.5 truncates.
                m_Value.Width = (int) (StartingValue.Width + (EndingValue.Width - StartingValue.Width) * CurrentFactor); 
                m_Value.Height = (int) (StartingValue.Height + (EndingValue.Height - StartingValue.Height) * CurrentFactor);
                return m_Value;
            }
        }
    }
}
