using SelbeVan.Xna;

namespace Pelrabex.Tests
{
    /// <summary>
    /// Loads the game's configuration into GameContext once, as the game does at start.
    /// </summary>
    public static class GameFiles
    {
        static GameFiles()
        {
            GameContext.Config.LoadResourcesFromFile("gameConf.xml");
        }

        public static void Load()
        {
        }
    }
}
