/*
 * Three-section background for a two-player level. The constructor registers the left, middle and
 * right sections in that order, which sets their update and draw order in the base class.
 * LoadBackgroud first fades out whatever the sections showed. It then loads the config's
 * left-screen set aligned left, and the right-screen set twice, centred and right-aligned. Each
 * set is offset down by Top and uses the same particle effect ID.
 */
namespace PelrabexXna
{
    using Microsoft.Xna.Framework;
    using Pelrabex;
    using SelbeVan.Xna;

    public class TwoPlayerGameLevelBackground : LevelBackground
    {
        public TwoPlayerGameLevelBackground()
        {
            m_LeftPart = new LevelBackgroundSection();
            m_MiddlePart = new LevelBackgroundSection();
            m_RightPart = new LevelBackgroundSection();
            m_BackgroundSections.Add(m_LeftPart);
            m_BackgroundSections.Add(m_MiddlePart);
            m_BackgroundSections.Add(m_RightPart);
        }

        protected LevelBackgroundSection m_LeftPart;
        protected LevelBackgroundSection m_MiddlePart;
        protected LevelBackgroundSection m_RightPart;

        public override void LoadBackgroud(RenderingInfoConfig config)
        {
            base.LoadBackgroud(config);

            FadeDownBackgroundSections();

            string leftBackID = config.LeftScreenID;
            string middleBackID = config.RightScreenID;
            string leftForeID = config.LeftScreenFrontID;
            string middleForeID = config.RightScreenFrontID;
            string bg_effect = config.BGEffectID;

            BackgroundSet leftSet = LoadBackgroundSet(leftBackID, leftForeID, bg_effect, Alignment.Left, new Vector2(0, Top));
            BackgroundSet middleSet = LoadBackgroundSet(middleBackID, middleForeID, bg_effect, Alignment.Center, new Vector2(0, Top));
            // The right part reuses the middle IDs, so both show the same images. Each call still
            // builds its own sprites and particle system.
            BackgroundSet rightSet = LoadBackgroundSet(middleBackID, middleForeID, bg_effect, Alignment.Right, new Vector2(0, Top));

            m_LeftPart.SetCurrentBackground(leftSet);
            m_MiddlePart.SetCurrentBackground(middleSet);
            m_RightPart.SetCurrentBackground(rightSet);
        }

    }
}
