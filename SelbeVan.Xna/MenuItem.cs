/*
 * Turns a label into a selectable menu entry that draws in one of two colours depending on
 * IsSelected. Choosing it runs a command named in its Tag. The colours come from
 * MenuItemControlConfig or from the fixed values in OnLoad, whichever is assigned later.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SelbeVan.Xna
{
    public class MenuItem : Label
    {
        Color tempCol = new Color();

        static MenuItem()
        {
        }

        public bool IsSelected { get; set; }

        public Color SelectedTextColor { get; set; }
        public Color UnselectedTextColor { get; set; }

        public override void OnLoad(ContentManager contentMgr)
        {
            base.OnLoad(contentMgr);

            TextPadding = new Vector2(5.0f, 0.0f);

            // These overwrite any colours copied by LoadFromConfig if OnLoad runs after it.
            SelectedTextColor = Color.Yellow;
            UnselectedTextColor = new Color(255, 255, 128, 128);

            DoLayout();
        }
        public override void DrawDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            if (IsSelected)
            {
                tempCol.R = SelectedTextColor.R;
                tempCol.G = SelectedTextColor.G;
                tempCol.B = SelectedTextColor.B;
                // Scales the colour's alpha by Opacity out of 255, e.g. alpha 255 at opacity 128
                // gives 128.
                tempCol.A = (byte)((float)SelectedTextColor.A * (float)Opacity / 255f);
            }
            else
            {
                tempCol.R = UnselectedTextColor.R;
                tempCol.G = UnselectedTextColor.G;
                tempCol.B = UnselectedTextColor.B;
                tempCol.A = (byte)((float)UnselectedTextColor.A * (float)Opacity / 255f);
            }
            float textWidth = Font.MeasureString(this.Text).X;
            // Unlike Label, this ignores Rotation, Scale and Color, and shifts the centred text
            // right by TextPadding.X.
            spriteBatch.DrawString(Font, this.Text, new Vector2(this.Position.X + (this.Width / 2.0f - textWidth / 2.0f) + TextPadding.X, this.Position.Y), tempCol, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        public Vector2 TextPadding { get; set; }
        public void SelectItem()
        {
            // Only tags starting with "cmd:" act. The rest of the tag is parsed by the command
            // manager, and nothing happens if parsing fails.
            if (Tag.StartsWith("cmd:"))
            {
                string cmdStr = Tag.Substring("cmd:".Length);
                Command cmd;
                CommandEventArgs cmdArgs;
                if (GameContext.CommandMgr.ParseCommandFromString(cmdStr, out cmd, out cmdArgs))
                {
                    cmd.Execute(this, cmdArgs);
                }
            }
        }
        public override void LoadFromConfig(Animatable2DConfig config)
        {
            MenuItemControlConfig menuItemConfig = config as MenuItemControlConfig;
            base.LoadFromConfig(menuItemConfig);

            SelectedTextColor = menuItemConfig.SelectedTextColor;
            UnselectedTextColor = menuItemConfig.UnselectedTextColor;
        }
    }
}
