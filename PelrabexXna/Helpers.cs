/*
 * Builds a yellow FormattedLabel with the given text, scale and font. Tags such as <A>, <Start> or
 * <LT> are registered against named format entries. Formats are added before Text is assigned, and
 * OnLoad runs last with the content manager, once font, text and scale are all set.
 */
using SelbeVan.Xna;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace PelrabexXna
{
    class Helpers
    {
        public static FormattedLabel AddLabel(string text, Vector2 scale, SpriteFont font, ContentManager contentMgr)
        {
            FormattedLabel label = new FormattedLabel();
            label.Font = font;
            label.Color = Color.Yellow;

            label.AddFormat("<A>", "ALabelButton");
            label.AddFormat("<B>", "BLabelButton");
            label.AddFormat("<X>", "XLabelButton");
            label.AddFormat("<Y>", "YLabelButton");
            label.AddFormat("<Start>", "StartLabelButton");
            label.AddFormat("<Stick>", "StickControlLabelButton");
            label.AddFormat("<LB>", "LeftBumperLabelButton");
            label.AddFormat("<LT>", "LeftTriggerLabelButton");
            label.AddFormat("<RB>", "RightBumperLabelButton");
            label.AddFormat("<RT>", "RightTriggerLabelButton");

            label.Text = text;
            label.Scale = scale;
            label.OnLoad(contentMgr);

            return label;
        }        
    }
}
