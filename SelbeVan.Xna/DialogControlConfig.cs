using System.Xml.Linq;
using SelbeVan.Common;
using Microsoft.Xna.Framework;


namespace SelbeVan.Xna
{
    /// <summary>
    /// Defines the base config for a Dialog Control
    /// </summary>
    public class DialogControlConfig : UIContainerConfig
    {
        /// <summary>
        /// The default selection.
        /// </summary>
        public int DefaultSelection { get; private set; }

        /// <summary>
        /// The item padding.
        /// </summary>
        public Vector2 ItemPadding { get; private set; }

        /// <summary>
        /// The back action index
        /// </summary>
        public int BackActionIndex { get; private set; }

        /// <summary>
        /// Creates a new DialogControlConfig from the Xml node.
        /// </summary>
        /// <param name="node">The Xml node to load from.</param>
        public DialogControlConfig(XElement node)
            : base(node)
        {
        }

        /// <summary>
        /// Loads the data from an Xml node.
        /// </summary>
        /// <param name="node">The Xml node to load.</param>
        public override void LoadFromXml(XElement node)
        {
            // Always do the base.
            base.LoadFromXml(node);

            // Load the default selection.
            this.DefaultSelection = XmlHelpers.GetIntAttribute(node, "defaultSelection", 0);

            // Load the item padding
            this.ItemPadding = XnaHelpers.GetVector2Attribute(node, "itemPadding", new Vector2(0, 10));

            // Load the back action index
            this.BackActionIndex = XmlHelpers.GetIntAttribute(node, "backActionIndex", -1);
        }

    }
}
