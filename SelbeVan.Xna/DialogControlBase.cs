using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Xna.Input;
using SelbeVan.Common;


namespace SelbeVan.Xna
{
    /// <summary>
    /// Class that defines the basic functionality for dialog controls. Dialog controls
    /// are intended to control UIControl states. They can then animate controls 
    /// on the screen by pushing them on and off the UIScreen tree.
    /// 
    /// This control defines a basic dialog box that can host a tree of UIControl
    /// objects.
    /// </summary>
    public class DialogControlBase : UIContainer
    {
        public ISprite Background;
        private SpriteFont m_Font;

        static DialogControlBase()
        {
        }

        /// <summary>
        /// Lets the child UI controls load, then loads the standard dialog background
        /// resource and sizes the dialog to it.
        /// </summary>
        public override void OnLoad(ContentManager contentMgr)
        {
            // Children load and lay out before the background exists.
            base.OnLoad(contentMgr);

            OnLoadBackground();
            // The dialog's size always comes from the background, replacing any configured Width
            // and Height.
            Width = Background.Width;
            Height = Background.Height;
        }

        /// <summary>
        /// Overrides must assign and load Background. OnLoad, Update and DrawDuringSpriteBatch use
        /// it without a null check.
        /// </summary>
        protected virtual void OnLoadBackground()
        {
            Background = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("DialogBackground"));
            Background.LoadContent(m_ContentManager);
        }

        public override bool Update(GameTime elapsedTime)
        {
            // Resync in case the background version of the control was updated.
            Background.Position = Position;
            Background.Opacity = Opacity;
            Background.Scale = Scale;

            Background.UpdateSprite(elapsedTime);

            return base.Update(elapsedTime);
        }

        public override void DrawDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            // The background is drawn first so child controls render on top of it.
            Background.DrawSpriteDuringSpriteBatch(spriteBatch);
            base.DrawDuringSpriteBatch(spriteBatch);
        }

        public override SpriteFont Font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public override Vector2 Scale
        {
            get
            {
                return base.Scale;
            }
            set
            {
                base.Scale = value;

                // Children is null until the UIContainer constructor has created the list.
                if (Children != null)
                {
                    foreach (UIControl control in Children)
                    {
                        // Only direct children are set here. Deeper levels are reached only if a
                        // child's own Scale setter passes the value on.
                        control.Scale = value;
                    }
                }
            }
        }
    }
}
