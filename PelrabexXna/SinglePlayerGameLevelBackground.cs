/*
 * Splits the level background into a left and a right section. On each load, each section gets its
 * own background set from the config.
 */
namespace PelrabexXna
{
    using Microsoft.Xna.Framework;
    using Pelrabex;
    using SelbeVan.Xna;

    public class SinglePlayerGameLevelBackground : LevelBackground
    {
        public SinglePlayerGameLevelBackground()
        {
            m_LeftPart = new LevelBackgroundSection();
            m_RightPart = new LevelBackgroundSection();
            // Added to the base's section list in left, right order.
            m_BackgroundSections.Add(m_LeftPart);
            m_BackgroundSections.Add(m_RightPart);
        }

        protected LevelBackgroundSection m_LeftPart;
        protected LevelBackgroundSection m_RightPart;

        public override void LoadBackgroud(RenderingInfoConfig config)
        {
            base.LoadBackgroud(config);

            // Called on the sections' current backgrounds before the new sets are assigned below.
            FadeDownBackgroundSections();

            // Both sets share BGEffectID and the vertical offset Top; they differ only in screen
            // IDs and alignment.
            BackgroundSet leftSet = LoadBackgroundSet(config.LeftScreenID, config.LeftScreenFrontID, config.BGEffectID, Alignment.Left, new Vector2(0, Top));
            BackgroundSet rightSet = LoadBackgroundSet(config.RightScreenID, config.RightScreenFrontID, config.BGEffectID, Alignment.Right, new Vector2(0, Top));

            m_LeftPart.SetCurrentBackground(leftSet);
            m_RightPart.SetCurrentBackground(rightSet);
        }
    }
}
