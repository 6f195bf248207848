/*
 * Draws a single line of text with a sprite font, sizing the control to the measured text.
 * LabelControlConfig reads the required "text" attribute from XML, and Label.LoadFromConfig copies
 * it in after the base settings.
 */
using System.Xml.Linq;
using SelbeVan.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SelbeVan.Xna.Particles;

namespace SelbeVan.Xna
{
    public class Label : UIControl
    {
        public virtual string Text { get; set; }
        public SpriteFont Font { get; set; }
        public override void DoLayout()
        {
            // Font and Text must both be set before layout, since the size comes entirely from
            // measuring the text.
            Vector2 v = Font.MeasureString(Text);
            this.Width = v.X;
            this.Height = v.Y;
        }
        public override void LoadFromConfig(Animatable2DConfig config)
        {
 	        LabelControlConfig lconfig = config as LabelControlConfig;
            base.LoadFromConfig(lconfig);
            Text = lconfig.Text;
        }
        public override void DrawDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            DrawDuringSpriteBatch(spriteBatch, Vector2.Zero);
        }
        public void DrawDuringSpriteBatch(SpriteBatch spriteBatch, Vector2 Offset)
        {
            float textWidth = Font.MeasureString(this.Text).X;
            // Centres the text horizontally in Width, e.g. Width 100 and text width 60 shift it
            // right by 20. The offset is 0 right after DoLayout.
            spriteBatch.DrawString(Font, this.Text, new Vector2(this.Position.X + (this.Width / 2.0f - textWidth / 2.0f) + Offset.X, this.Position.Y + Offset.Y), this.Color, this.Rotation, Vector2.Zero, this.Scale, SpriteEffects.None, 0);
        }
    }
    public class LabelControlConfig : UIControlConfig
    {
        public string Text { get; private set; }

        public LabelControlConfig(XElement node)
            : base(node)
        {
        }
        public override void LoadFromXml(XElement node)
        {
            base.LoadFromXml(node);
            Text = XmlHelpers.GetRequiredStringAttribute(node, "text");
        }
    }
}
