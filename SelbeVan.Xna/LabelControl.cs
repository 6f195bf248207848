using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SelbeVan.Xna
{
    /// <summary>
    /// Represents display text in the game.
    /// </summary>
    public class LabelControl : Animatable2dBase
    {
        /// <summary>
        /// The text of the label.
        /// </summary>
        private string m_Text;


        /// <summary>
        /// The base size of the label with a 1.0x scale.
        /// </summary>
        private Vector2 m_BaseSize;
        

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        public SpriteFont Font { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value;
                // Null or empty text measures as 1x1 rather than zero. Non-empty text needs Font
                // set first. Changing Font later does not re-measure.
                if (string.IsNullOrEmpty(m_Text))
                {
                    this.m_BaseSize = new Vector2(1f, 1f);
                }
                else
                {
                    this.m_BaseSize = this.Font.MeasureString(this.m_Text);
                }
            }
        }


        /// <summary>
        /// Gets the size of the label.
        /// </summary>
        public Vector2 Size
        {
            get 
            {
                // Base size times scale. For example, 100x20 at scale (2, 0.5) gives 200x10.
                return new Vector2(this.m_BaseSize.X * Scale.X, this.m_BaseSize.Y * Scale.Y); ;
            }
        }


        /// <summary>
        /// Initializes the label.
        /// </summary>
        /// <param name="font">The font to use.</param>
        public void Initialize(SpriteFont font)
        {
            Font = font;
        }

        /// <summary>
        /// Updates the label.
        /// </summary>
        /// <param name="gameTime">The game's gametime.</param>
        public void Update(GameTime gameTime)
        {
            // Elapsed time is truncated to whole milliseconds, so a 16.67 ms frame advances
            // animations by 16.
            UpdateAnimations((int)gameTime.ElapsedGameTime.TotalMilliseconds);
        }

        /// <summary>
        /// Draws the label.
        /// </summary>
        /// <param name="spriteBatch">The game's spritebatch.</param>
        public void DrawDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(Font, Text, Position, Color, Rotation, Vector2.Zero, Scale, SpriteEffects.None, 0f);
        }

        public override string ToString()
        {
            return String.Format("label text=\"{0}\", at pos ({1}, {2}) and Scale ({3}, {4}) giving a final Size ({5}, {6})",
                Text,
                Position.X, Position.Y,
                Scale.X, Scale.Y,
                Size.X, Size.Y);
        }
    }
}
