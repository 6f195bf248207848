/*
 * Looks up configuration as an XML element by string key.
 */
using System.Xml.Linq;

namespace SelbeVan.Common
{
    public interface IRenderGameFactory
    {
        XElement GetConfigValue(string key);
    }
}
