/*
 * Base for on-screen widgets on the animatable base, adding enable state, identity, size, margin
 * and a parent link. LoadFromXML wraps an element in a UIControlConfig and passes it to the
 * virtual LoadFromConfig. Update advances the queued animations by the frame's elapsed
 * milliseconds, and DoLayout places the control relative to its parent.
 */
using System.Linq;
using System.Xml.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using SelbeVan.Common;
using SelbeVan.Xna.Input;

namespace SelbeVan.Xna
{
    public class UIControl : Animatable2dBase
    {
        protected ContentManager m_ContentManager;


        #region Constructor
        public UIControl()
        {
            IsEnabled = true;
        }
        #endregion

        #region State
        public bool IsEnabled { get; set; }
        public string UID { get; set; }
        /// <summary>
        /// Margin to offset the position. The Horizontal and/or Vertical layout will change the position of the UIControl.
        /// </summary>
        public virtual Vector2 Margin { get; set; }
        public virtual float Width { get; set; }
        public virtual float Height { get; set; }
        public float ScaledWidth { get { return Width * Scale.X; } }
        public float ScaledHeight { get { return Height * Scale.Y; } }
        public virtual string Tag { get; set; }
        #endregion

        #region Layout
        /// <summary>
        /// This is Position offset by the control's own margin; DoLayout places child controls at
        /// this point.
        /// </summary>
        public virtual Vector2 LayoutPosition { get { return new Vector2(this.Position.X + this.Margin.X, this.Position.Y + this.Margin.Y); } }
        public UIControl Parent { get; set; }
        #endregion

        #region IManaged Methods
        public virtual void OnLoad(ContentManager contentMgr)
        {
            m_ContentManager = contentMgr;
        }
        /// <summary>
        /// Always false here; the TextInputControl override returns whether it handled input.
        /// </summary>
        public virtual bool Update(GameTime elapsedTime)
        {
            this.UpdateAnimations((int)elapsedTime.ElapsedGameTime.TotalMilliseconds);
            return false;
        }
        public virtual void DrawDuringSpriteBatch(SpriteBatch spriteBatch) { }
        /// <summary>
        /// Example: a parent at (10, 20) with margin (5, 0) puts this control at (15, 20). With no
        /// parent, Position is left as it is.
        /// </summary>
        public virtual void DoLayout() 
        {
            if (Parent != null)
                this.Position = Parent.LayoutPosition;
        }
        #endregion
        
        /// <summary>
        /// Create the widget attributes from the XML data.
        /// </summary>
        /// <param name="node"></param>
        public virtual void LoadFromXML(XElement node)
        {
            UIControlConfig config = new UIControlConfig(node);
            this.LoadFromConfig(config);
        }

 

        public override void LoadFromConfig(Animatable2DConfig config)
        {
            base.LoadFromConfig(config);

            // The config must be a UIControlConfig, since its members are read with no null check.
            UIControlConfig uiConfig = config as UIControlConfig;
            this.UID = uiConfig.UID;
            this.Tag = uiConfig.Tag;
            this.Margin = uiConfig.Margin;
        }


    }
}
