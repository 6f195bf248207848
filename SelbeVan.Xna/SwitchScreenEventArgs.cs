namespace SelbeVan.Xna
{
    using System;

    /// <summary>
    /// Container for Switch Screen event arguments.
    /// </summary>
    public class SwitchScreenEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of the SwitchScreenEventArgs class.
        /// </summary>
        /// <param name="screenName">Screen to switch to.</param>
        public SwitchScreenEventArgs(string screenName)
        {
            // Stored as given; a null or empty screen name is not rejected here.
            ScreenName = screenName;
        }

        /// <summary>
        /// Gets the screen to switch to.
        /// </summary>
        public string ScreenName
        {
            get;
            private set;
        }
    }
}
