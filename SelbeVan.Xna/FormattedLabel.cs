/*
 * Draws a text label in which registered tokens are replaced by inline sprites. Setting Text
 * splits the string into an ordered list of text pieces and loaded sprites, with one sprite per
 * token occurrence. DoLayout measures that list to size the control and place each sprite, and
 * Update and DrawDuringSpriteBatch walk the same list each frame. The token-to-sprite map must be
 * filled before Text is set, because formats are applied only while the text is being split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Common;
using SelbeVan.Xna.Input;

namespace SelbeVan.Xna
{
    public class FormattedLabel : Label
    {
        public FormattedLabel()
            : base()
        {
            m_FormattedText = new List<object>();
            m_Formats = new Dictionary<string, string>();
        }

        /// <summary>
        /// A token added here is not applied to the current text; it takes effect on the next Text
        /// assignment. A duplicate token throws from Dictionary.Add.
        /// </summary>
        public void AddFormat(string format, string resID)
        {
            m_Formats.Add(format, resID);
        }

        public override string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value;
                // The pieces must be rebuilt before DoLayout runs, because DoLayout measures them.
                UpdateFormattedText();
                DoLayout();
            }
        }

        public override Vector2 Scale
        {
            get
            {
                return base.Scale;
            }
            set
            {
                // Each sprite was multiplied by the label scale when it was created, so here it is
                // divided by the old scale and multiplied by the new one. For example, a sprite at
                // 2 under a label going from 1 to 1.5 ends at 3.
                Vector2 oldScale = Scale;
                base.Scale = value;

                if (m_FormattedText != null)
                {
                    for (int index = 0; index < m_FormattedText.Count; ++index)
                    {
                        if (m_FormattedText[index] is ISprite)
                        {
                            ((ISprite)m_FormattedText[index]).Scale =
                                ((ISprite)m_FormattedText[index]).Scale / oldScale * base.Scale;
                        }
                    }
                    DoLayout();
                }
            }
        }
        public override void DoLayout()
        {
            float width = 0.0001f;
            float height = 0.0001f;

            // This is the height of one line of text, taken from a reference string. It is the
            // minimum height, and sprite heights are compared against it.
            float fullHeight = Font.MeasureString("MWXYTAZ").Y;
            height = fullHeight * Scale.Y;

            // Update widths and height on string and sprite objects.
            for (int index = 0; index < m_FormattedText.Count; ++index)
            {
                if (m_FormattedText[index] is string)
                {
                    Vector2 textSize = Font.MeasureString((string)m_FormattedText[index]);
                    width += textSize.X * Scale.X;
                    height = Math.Max(height, textSize.Y * Scale.Y);
                }
                else if (m_FormattedText[index] is ISprite)
                {
                    ISprite sprite = m_FormattedText[index] as ISprite;
                    // Sprite X is the sprite's centre: the running width plus half its scaled
                    // width. Sprite Y is its scaled height plus the gap to the line height. For
                    // example, a 32-pixel sprite beside a 20-pixel line at scale 1 gets Y = 32 +
                    // 12 = 44.
                    float yBias = Math.Abs(fullHeight - sprite.ScaledHeight) * Scale.Y;
                    sprite.Position = new Vector2(width + ((sprite.ScaledWidth * Scale.X) / 2.0f),
                        (sprite.ScaledHeight * Scale.Y) + yBias);
                    width += sprite.ScaledWidth * Scale.X;
                    height = Math.Max(height, sprite.ScaledHeight * Scale.Y);
                }
            }

            Width = width;
            Height = height;

            // Text is pushed down by half of any extra height. With a 20-pixel line and a 32-pixel
            // sprite, m_FontYBias is 6.
            if (Height > fullHeight * Scale.Y)
            {
                m_FontYBias = (Height - fullHeight * Scale.Y) / 2.0f;
            }
            else
            {
                m_FontYBias = 0.0f;
            }
        }

        public override void LoadFromConfig(Animatable2DConfig config)
        {
            FormattedLabelControlConfig c = config as FormattedLabelControlConfig;
            base.LoadFromConfig(c);

            FormatsListConfig formats = GameContext.Resources.GetResource<FormatsListConfig>(c.FormatConfigID);
            // The formats must be replaced before Text is assigned, because the Text setter splits
            // the string using the formats present at that moment.
            m_Formats = formats.Formats;
            Text = c.Text;
        }

        public override bool Update(GameTime elapsedTime)
        {
            // The inline sprites exist only in m_FormattedText, so this loop is what keeps their
            // opacity matched to the label and advances their animation.
            bool handled = base.Update(elapsedTime);

            for (int index = 0; index < m_FormattedText.Count; ++index)
            {
                if (m_FormattedText[index] is ISprite)
                {
                    ISprite sprite = (ISprite)m_FormattedText[index];
                    sprite.Opacity = Opacity;
                    sprite.UpdateSprite(elapsedTime);
                }
            }

            return handled;
        }


        public override void DrawDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            // Text pieces are drawn left to right while a running x offset grows by each piece's
            // scaled width. Sprite pieces only advance the offset, which leaves their gap in the
            // text.
            float width = 0.0001f;

            for (int index = 0; index < m_FormattedText.Count; ++index)
            {
                if (m_FormattedText[index] is string)
                {
                    Vector2 size = Font.MeasureString((string)m_FormattedText[index]) * Scale;
                    // center vertically on text 'position' now.
                    spriteBatch.DrawString(Font, (string)m_FormattedText[index],
                        new Vector2(Position.X + width, Position.Y + (size.Y / 2.0f) + m_FontYBias),
                        Color, Rotation, Vector2.Zero, Scale, SpriteEffects.None, 0.0f);

                    width += size.X;
                }
                else if (m_FormattedText[index] is ISprite)
                {
                    ISprite sprite = m_FormattedText[index] as ISprite;

                    width += sprite.ScaledWidth * Scale.X;
                }
            }

            // Sprites are drawn in a second pass. The label Position is passed along with the
            // positions that DoLayout stored relative to the label's left edge.
            for (int index = 0; index < m_FormattedText.Count; ++index)
            {
                if (m_FormattedText[index] is ISprite)
                {
                    ISprite sprite = m_FormattedText[index] as ISprite;
                    sprite.DrawSpriteDuringSpriteBatch(spriteBatch, Position);
                }
            }
        }

        #region Protected Methods
        /// <summary>
        /// The method starts with the whole text as a single piece. For each format, it splits
        /// every text piece at the token into the text before, a new sprite, and the text after.
        /// </summary>
        protected void UpdateFormattedText()
        {
            m_FormattedText.Clear();
            m_FormattedText.Add(Text);

            foreach (string format in m_Formats.Keys)
            {
                for (int index = 0; index < m_FormattedText.Count; ++index)
                {
                    if (m_FormattedText[index] is string)
                    {
                        string line = m_FormattedText[index] as string;
                        int indexOfTag = line.IndexOf(format);
                        if (indexOfTag != -1)
                        {
                            m_FormattedText.RemoveAt(index);
                            string textBeforeToken = string.Empty;
                            if (indexOfTag > 0)
                            {
                                textBeforeToken = line.Substring(0, indexOfTag);
                            }
                            string textAfterToken = string.Empty;
                            // This counts the characters after the token. For the line "Press {A}
                            // now" with token "{A}" at index 6, the count is 13 - 8 - 1 = 4,
                            // giving " now".
                            int indexCount = line.Length - (indexOfTag + format.Length - 1) - 1;

                            if (indexCount > 0)
                            {
                                textAfterToken = line.Substring(indexOfTag + format.Length, indexCount);
                            }

                            if (textBeforeToken.Length > 0)
                            {
                                m_FormattedText.Insert(index++, textBeforeToken);
                            }

                            ISprite sprite = SpriteLoader.CreateSprite(m_Formats[format]);
                            sprite.LoadContent(GameContext.Content);
                            // Each occurrence gets its own sprite, scaled by the current label
                            // scale; the Scale setter later divides that scale back out.
                            sprite.Scale *= Scale;

                            m_FormattedText.Insert(index++, sprite);

                            if (textAfterToken.Length > 0)
                            {
                                m_FormattedText.Insert(index, textAfterToken);
                            }

                            // This steps back so that the loop's ++ lands on the piece after the
                            // sprite. That lets further occurrences of the same token in the
                            // remainder be found.
                            index--;
                        }
                    }
                }
            }
        }

        #endregion

        #region Private Members
        /// <summary>
        /// A mix of string and ISprite pieces in display order.
        /// </summary>
        private List<object> m_FormattedText;
        private Dictionary<string, string> m_Formats;
        private string m_Text;
        private float m_FontYBias;
        #endregion
    }

    public class FormattedLabelControlConfig : LabelControlConfig
    {
        public FormattedLabelControlConfig(System.Xml.Linq.XElement node)
            : base(node)
        {
        }

        public string FormatConfigID
        {
            get;
            private set;
        }

        public override void LoadFromXml(System.Xml.Linq.XElement node)
        {
            base.LoadFromXml(node);
            // This is the resource ID of the FormatsListConfig that FormattedLabel.LoadFromConfig
            // looks up.
            FormatConfigID = XmlHelpers.GetRequiredStringAttribute(node, "format");
        }
    }

    /// <summary>
    /// Maps each token string to a sprite resource ID, read from Format child elements. A repeated
    /// format value makes Dictionary.Add throw.
    /// </summary>
    public class FormatsListConfig
    {
        public FormatsListConfig()
        {
            Formats = new Dictionary<string, string>();
        }

        public Dictionary<string, string> Formats
        {
            get;
            private set;
        }

        public void LoadFromXml(System.Xml.Linq.XElement node)
        {
            foreach (System.Xml.Linq.XElement format in node.Elements("Format"))
            {
                string cFormat = XmlHelpers.GetRequiredStringAttribute(format, "format");
                string sprite = XmlHelpers.GetRequiredStringAttribute(format, "sprite");

                Formats.Add(cFormat, sprite);
            }
        }
    }
}
