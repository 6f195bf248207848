/*
 * Reads the same settings as UIControlConfig, whose constructor parses the element; it adds
 * nothing of its own.
 */
using System.Xml.Linq;

using SelbeVan.Common;
using SelbeVan.Xna;

namespace SelbeVan.Xna
{
    public class TextInputControlConfig : UIControlConfig
    {
        public TextInputControlConfig(XElement node)
            : base(node)
        {
            
        }


    }
}
