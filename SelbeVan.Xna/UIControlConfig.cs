/*
 * Extends the animatable settings with an identifier, a tag and a margin, all parsed from the
 * element given to the constructor.
 */
using System.Xml.Linq;

using Microsoft.Xna.Framework;


using SelbeVan.Common;
using SelbeVan.Xna;


namespace SelbeVan.Xna
{
    public class UIControlConfig : Animatable2DConfig
    {
        #region Properties
        public string UID { get; private set; }
        public string Tag { get; private set; }
        public Vector2 Margin { get; private set; }
        #endregion

        /// <summary>
        /// Both calls are virtual, so a subclass's overrides run before that subclass's constructor
        /// body.
        /// </summary>
        public UIControlConfig(XElement node)
        {
            PreXmlLoadSetup();
            this.LoadFromXml(node);
        }

        protected virtual void PreXmlLoadSetup()
        {

        }

        
                public override void LoadFromXml(XElement node)
        {
            base.LoadFromXml(node);

            // A missing uid or tag becomes an empty string, and a missing margin becomes zero.
            this.UID = XmlHelpers.GetStringAttribute(node, "uid", string.Empty);
            this.Tag = XmlHelpers.GetStringAttribute(node, "tag", string.Empty);
            this.Margin = XnaHelpers.GetVector2Attribute(node, "margin", Vector2.Zero);

        }




    }
}
