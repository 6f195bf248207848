/*
 * A UI control that draws a list of strings along a line, using ItemPadding as the step from one
 * item to the next.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SelbeVan.Common;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace SelbeVan.Xna
{
   public class TextList : UIControl
    {
       public TextList()
           : base()
       {
           Strings = new List<string>();
       }

       public List<string> Strings
       {
           get;
           private set;
       }     

       public Vector2 ItemPadding
       {
           get;
           set;
       }

       public SpriteFont Font
       {
           get;
           set;
       }

       public void InitializeTextList(SpriteFont font, Vector2 itemPadding)
       {
           this.Font = font;
           this.ItemPadding = itemPadding;           
       }

       #region IDrawable Members

       public override void DrawDuringSpriteBatch(SpriteBatch spriteBatch)
       {
           // Font must be set before drawing, either through InitializeTextList or the property.
           Vector2 pos = this.Position;

           for (int i = 0; i < this.Strings.Count; ++i)
           {
               if(!string.IsNullOrEmpty(this.Strings[i]))
               {
                    spriteBatch.DrawString(this.Font, this.Strings[i], pos, this.Color, this.Rotation, Vector2.Zero, this.Scale, SpriteEffects.None, 0f);
               }

               // The position moves on even for null or empty strings, so they keep their slot.
               // Starting at (100,50) with padding (0,30), the third item lands at (100,110).
               pos += this.ItemPadding;
           }
       }

       #endregion
    }
}
