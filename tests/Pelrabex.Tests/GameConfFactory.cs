using System.Xml.Linq;
using SelbeVan.Common;

namespace Pelrabex.Tests
{
    /// <summary>
    /// Answers configuration look-ups from GameData's gameConf.xml.
    /// Stands in for the game's XnaRenderGameFactory (which answers from GameContext.Config)
    /// until the game's screens are part of the build.
    /// </summary>
    public class GameConfFactory : IRenderGameFactory
    {
        private readonly ConfigurationManager m_Config = new ConfigurationManager();

        public GameConfFactory()
        {
            m_Config.LoadResourcesFromFile("gameConf.xml");
        }

        public XElement GetConfigValue(string key)
        {
            return m_Config.GetResource(key);
        }
    }
}
