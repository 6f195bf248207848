namespace SelbeVan.Xna
{
    using SelbeVan.Common;

    /// <summary>
    /// Container for Switch Screen event arguments, with the added functionality of displaying a
    /// <see cref="SelbeVan.Xna.UIHighscoreControl">UIHighscoreControl</see> on top of the new screen.
    /// </summary>
    public class NewHighscoreEventArgs : SwitchScreenEventArgs
    {
        /// <summary>
        /// Creates a new instance of the NewHighscoreEventArgs class.
        /// </summary>
        /// <param name="screenName">Screen to switch to.</param>
        /// <param name="score">Score to take a name for.</param>
        public NewHighscoreEventArgs(string screenName, ScoreInfo score)
            : base(screenName)
        {
            // The score is stored as passed and the screen name goes to the base class; neither is
            // checked for null here.
            ScoreInfo = score;
        }

        /// <summary>
        /// Gets the score to take a name for.
        /// </summary>
        public ScoreInfo ScoreInfo
        {
            get;
            private set;
        }
    }
}
