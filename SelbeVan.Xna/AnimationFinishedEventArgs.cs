namespace SelbeVan.Xna
{
    using System;

    /// <summary>
    /// Stores information that is passed to the observers via the AnimationFinished event.
    /// </summary>
    public class AnimationFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the AnimationFinishedEventArgs class.
        /// </summary>
        /// <param name="anim">The animation that has finished.</param>
        public AnimationFinishedEventArgs(IAnimation anim)
        {
            this.Animation = anim;
        }

        /// <summary>
        /// Gets the animation that has just finished.
        /// </summary>
        public IAnimation Animation { get; private set; }

        /// <summary>
        /// Gets the animation type of the animation that has just finished.
        /// </summary>
        public AnimPropertyEnum AnimatedProperty
        {
            // Reads through to the stored animation on every access, so a null animation passed to
            // the constructor makes this getter throw a NullReferenceException.
            get { return this.Animation.PropertyType; }
        }
    }
}
