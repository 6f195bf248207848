/*
 * Keeps the position, scale, rotation, color and opacity settings of one XML element as raw
 * attribute strings. LoadFromXml fills the strings, and the typed properties parse them through
 * the helper classes when they are read, so LoadFromXml must run before any property is used.
 */
using System.Xml.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SelbeVan.Common;


namespace SelbeVan.Xna
{
    public class Animatable2DConfig
    {

        #region Propeties
        /// <summary>
        /// Each getter parses its string again on every read; the parsed value is not cached.
        /// </summary>
        public Vector2 Position { get { return XnaHelpers.GetVector2FromString(positionStr); } }
        public Vector2 Scale { get { return XnaHelpers.GetVector2FromString(scaleStr); } }
        public float Rotation { get { return XmlHelpers.ParseFloatToken(rotationStr); } }
        public Color Color { get { return XnaHelpers.GetColorFromString(colorStr); } }
        public byte Opacity { get { return XmlHelpers.ParseByteToken(opacityStr); } }

        #endregion


        #region Internal Vars
        string positionStr;
        string rotationStr;
        string scaleStr;
        string colorStr;
        string opacityStr;
        #endregion


        public virtual void LoadFromXml(XElement node)
        {
            // A missing attribute falls back to these literal defaults, which go through the same
            // parsers as values read from the XML.
            positionStr = XmlHelpers.GetStringAttribute(node, "position", "0, 0");
            scaleStr = XmlHelpers.GetStringAttribute(node, "scale", "1, 1");
            rotationStr = XmlHelpers.GetStringAttribute(node, "rotation", "0");
            colorStr = XmlHelpers.GetStringAttribute(node, "color", "255, 255, 255");
            opacityStr = XmlHelpers.GetStringAttribute(node, "opacity", "255");
        }


    }
}
