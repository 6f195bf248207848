namespace SelbeVan.Xna
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Microsoft.Xna.Framework;
    using SelbeVan.Common;

    /// <summary>
    /// Config class for UIContainerConfig.
    /// </summary>
    public class UIContainerConfig : UIControlConfig
    {
        /// <summary>
        /// Creates a new instance of the UIContainerConfig class.
        /// </summary>
        /// <param name="node">The XML node to load from.</param>
        public UIContainerConfig(XElement node)
            : base(node)
        {
        }

        /// <summary>
        /// Gets the padding around the elements inside the container.
        /// </summary>
        public Vector2 Padding { get; private set; }

        /// <summary>
        /// Gets the children UIControlConfigs
        /// </summary>
        public List<UIControlConfig> Children { get; private set; }

        /// <summary>
        /// Occurs just before the configuration is loaded from the XML.
        /// </summary>
        protected override void PreXmlLoadSetup()
        {
            base.PreXmlLoadSetup();
            // LoadFromXml adds to this list without creating it, so this setup must have run
            // before loading.
            this.Children = new List<UIControlConfig>();
        }

        /// <summary>
        /// Loads items from the XML.
        /// </summary>
        /// <param name="node">The node to start loading from.</param>
        public override void LoadFromXml(XElement node)
        {
            base.LoadFromXml(node);
            // Padding defaults to zero when the attribute is absent.
            this.Padding = XnaHelpers.GetVector2Attribute(node, "padding", Vector2.Zero);

            // Only direct children are visited. Elements the loader does not recognise are
            // skipped, and a child that throws is logged and dropped while the rest still load.
            foreach (XElement element in node.Elements())
            {
                try
                {
                    if (UIControlLoader.CanLoadUIControlConfig(element))
                    {
                        UIControlConfig config = UIControlLoader.LoadUIControlConfig(element);
                        this.Children.Add(config);
                    }
                }
                catch (Exception e)
                {
                    Logs.Gui.Exception(e, "Couldn't load child element.");
                }
            }
        }
    }
}
