using System;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;



namespace SelbeVan.Xna
{
    /// <summary>
    /// Shows each text line as a FormattedLabel with controller-button tokens, stacked top to
    /// bottom inside the padding.
    /// </summary>
    public class InfoDialog : DialogControlBase
    {
        /// <summary>
        /// The text lines shown by the dialog.
        /// </summary>
        private string[] m_TextLines;

        /// <summary>
        /// Loads the dialog from an InfoDialogControlConfig
        /// </summary>
        /// <param name="config"></param>
        public override void LoadFromConfig(Animatable2DConfig config)
        {
            // Cast it
            InfoDialogControlConfig infoDiagConfig = config as InfoDialogControlConfig;

            // Load the base attributes
            base.LoadFromConfig(infoDiagConfig);

            // Load the lines
            this.Lines = infoDiagConfig.Lines.ToArray();
        }

        public override void OnLoad(Microsoft.Xna.Framework.Content.ContentManager contentMgr)
        {
            // Do the base
            base.OnLoad(contentMgr);
        }

        /// <summary>
        /// Loads the background for this dialog
        /// </summary>
        protected override void OnLoadBackground()
        {
            // This relies on m_ContentManager having been set by the base load.
            Background = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("DialogBackground"));
            Background.LoadContent(m_ContentManager);
        }

        public override bool Update(Microsoft.Xna.Framework.GameTime elapsedTime)
        {
            return base.Update(elapsedTime);
        }

        public override void DrawDuringSpriteBatch(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
        {
            base.DrawDuringSpriteBatch(spriteBatch);
        }

        /// <summary>
        /// Gets and sets the Lines
        /// </summary>
        public String[] Lines
        {
            get
            {
                return m_TextLines;
            }
            set
            {
                // Every assignment rebuilds all line labels; the array must not be null.
                m_TextLines = value;
                OnTextChanged();
            }
        }

        /// <summary>
        /// Called when the text is changed
        /// </summary>
        private void OnTextChanged()
        {
            // Keep track of the Label height
            float height = 0;

            // Drop the labels of the lines shown before
            m_Children.RemoveAll(c => c is FormattedLabel);

            // Create the label controls
            for (int i = 0; i < Lines.Length; ++i)
            {
                // Create the Label Control
                FormattedLabel label = new FormattedLabel();
                // Formats are registered before Text is set, because the Text setter builds the
                // sprite segments.
                label.AddFormat("[A]", "ALabelButton");
                label.AddFormat("[B]", "BLabelButton");
                label.AddFormat("[X]", "XLabelButton");
                label.AddFormat("[Y]", "YLabelButton");
                label.AddFormat("[Start]", "StartLabelButton");
                label.AddFormat("[Stick]", "StickControlLabelButton");
                label.AddFormat("[LB]", "LeftBumperLabelButton");
                label.AddFormat("[LT]", "LeftTriggerLabelButton");
                label.AddFormat("[RB]", "RightBumperLabelButton");
                label.AddFormat("[RT]", "RightTriggerLabelButton");
                label.Font = Font;
                // Scale is set while the label is still empty, so sprites are created directly at
                // 0.6 instead of being rescaled.
                label.Scale = new Vector2(0.6f);
                label.Color = Color.Yellow;
                // Font must be set first, since the Text setter lays out the label with it.
                label.Text = Lines[i];
                label.OnLoad(GameContext.Content);
                label.DoLayout();

                // Position the label
                label.Position = new Vector2(Position.X + Padding.X, Position.Y + Padding.Y + height);
                // Each label starts below the previous one. For example, a label height of 18 and
                // a dialog Scale.Y of 1 puts the next label 18 lower.
                height += (label.Height*Scale.Y);

                // Add it to the collection
                AddUIItem(label);
            }
        }

        /// <summary>
        /// Repeats the stacking from OnTextChanged after the base layout moves the dialog; children
        /// that are not labels add no height.
        /// </summary>
        public override void DoLayout()
        {
            base.DoLayout();
            float height = 0;

            // Create the label controls
            for (int i = 0; i < Children.Count(); ++i)
            {
                if (Children.ElementAt(i) is FormattedLabel)
                {
                    FormattedLabel label = (FormattedLabel) Children.ElementAt(i);

                    // Position the label
                    label.Position = new Vector2(Position.X + Padding.X, Position.Y + Padding.Y + height);
                    height += (label.Height * Scale.Y);

                }
            }   
        }
    }
}
