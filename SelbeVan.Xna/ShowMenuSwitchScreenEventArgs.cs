namespace SelbeVan.Xna
{
    /// <summary>
    /// Container for Switch Screen event arguments, with the added functionality of displaying a menu on top of the new
    /// screen.
    /// </summary>
    public class ShowMenuSwitchScreenEventArgs : SwitchScreenEventArgs
    {
        /// <summary>
        /// Creates a new instance of the ShowMenuSwitchScreenEventArgs class.
        /// </summary>
        /// <param name="screenName">Screen to switch to.</param>
        /// <param name="dialog">Menu to display on the screen (this can be null).</param>
        public ShowMenuSwitchScreenEventArgs(string screenName, DialogControl dialog)
            : base(screenName)
        {
            // Null is accepted and means the screen switches without showing a menu.
            Dialog = dialog;
        }

        /// <summary>
        /// Gets the menu to display on top of the screen (this can be null).
        /// </summary>
        public DialogControl Dialog
        {
            get;
            private set;
        }
    }
}
