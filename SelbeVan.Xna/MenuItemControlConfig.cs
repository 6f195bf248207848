/*
 * Adds the selected and unselected text colours to the label XML settings. Missing attributes fall
 * back to yellow and (255, 255, 128, 128), the same values MenuItem.OnLoad assigns.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Common;

namespace SelbeVan.Xna
{
    public class MenuItemControlConfig : LabelControlConfig
    {
        public MenuItemControlConfig(XElement node)
            : base(node)
        {
        }
        public Color UnselectedTextColor { get; private set; }
        public Color SelectedTextColor { get; private set; }

        public override void LoadFromXml(XElement node)
        {
            base.LoadFromXml(node);

            SelectedTextColor = XnaHelpers.GetColorAttribute(node, "selectedTextColor", Color.Yellow);
            UnselectedTextColor = XnaHelpers.GetColorAttribute(node, "unselectedTextColor", new Color(255, 255, 128, 128));
        }
    }
}
