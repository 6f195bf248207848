using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;
using SelbeVan.Common;

namespace SelbeVan.Xna
{
    /**
     * Summary:
     *  - An abstract specification for a UIControl that stores a tree
     *  of UIControl objects. This is called a Composite pattern elsewhere.
     */
    public abstract class UIContainer : UIControl
    {
        /**
         * Summary: 
         *  - Initializes the children list.
         */
        public UIContainer() : base()
        {
            // The list is created after the base constructor runs, so Children is null during base
            // construction.
            m_Children = new List<UIControl>();
        }

        /**
         * Summary:
         *  - Loads content and performs initial control layout discovery.
         *  
         * Params:
         *  - ContentManager object used to load content for this control.
         */
        public override void OnLoad(ContentManager contentMgr)
        {
            base.OnLoad(contentMgr);
            // Propogate loaded state to children who will also load content.
            foreach (UIControl item in m_Children)
            {
                item.OnLoad(contentMgr);
                // Each child is laid out right after its own load, before the next sibling loads.
                item.DoLayout();
            }
        }

        /**
         * Summary:
         *  - Calls the UIControl's Update interface for the container
         *  and a user chosen Update call for each child object.
         *  
         * Params:
         *  - Time slicing information.
         */
        public override bool Update(GameTime elapsedTime)
        {
            bool requestedInput = base.Update(elapsedTime);

            foreach (UIControl item in m_Children)
            {
                // Every child is updated even after one has requested input. The result is true if
                // the container or any child asked for it.
                bool cRequestedInput = OnChildItemUpdate(item, elapsedTime);
                if(cRequestedInput)
                {
                    requestedInput = true;
                }
            }

            return requestedInput;
        }

        /**
         * Summary:
         *  - A virtual method that specifies how an Update message is
         *  passed to a child object in the UI containment tree.
         *  
         * Params:
         *  - The child UIControl object to update.
         *  - Time slicing information.
         */
        protected virtual bool OnChildItemUpdate(UIControl item, GameTime elapsedTime)
        {
            bool requestedInput = item.Update(elapsedTime);
            // Opacity is copied after the child's Update, so the container's opacity overrides any
            // opacity the child set for itself this frame.
            item.Opacity = Opacity;
            return requestedInput;
        }

        /**
         * Summary:
         *  - Calls DrawDuringSpriteBatch on each child control in this container.
         *  
         * Params:
         *  - The SpriteBatch object used to render the creaet sprite batch.
         */
        public override void DrawDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            // The container draws nothing of its own. Children draw in the order they were added.
            foreach (UIControl item in m_Children)
            {
                item.DrawDuringSpriteBatch(spriteBatch);
            }
        }

        /**
         * Summary:
         *  - This method returns the container control's positional layout. This
         *  is used to perform common layout operations.
         *  (Position + Margin + Padding = LayoutPosition).
         */
        public override Vector2 LayoutPosition
        {
            get
            {
                // Position (10,20), Margin (2,2) and Padding (5,0) give (17,22).
                return new Vector2(Position.X + Margin.X + Padding.X,
                    Position.Y + Margin.Y + Padding.Y);
            }
        }

        /**
         * Summary:
         *  - This method performs basic control layout and propogates
         *  the message to child elements (who then follow in suit).
         */
        public override void DoLayout()
        {
            // The container lays itself out before its children, so they see its updated position.
            base.DoLayout();
            // Propogate layout to children.
            foreach (UIControl item in m_Children)
            {
                item.DoLayout();
            }
        }
        #region Public Methods
        /**
         * Summary:
         *  - This method adds a new UIControl to this parent's 
         *  child elements.
         * 
         * Params:
         *  - Some UIControl object.
         */
        public virtual void AddUIItem(UIControl item)
        {
            // No duplicate check is made, so the same control can be added twice. Every add lays
            // out the whole container again.
            m_Children.Add(item);
            item.Parent = this;
            DoLayout();
        }
        #endregion
        #region Public Properties
        /**
         * Summary:
         *  - This method returns a readonly list of children UIControl elements that
         *  belong directly in this containment tree.
         */
        public IEnumerable<UIControl> Children
        {
            get
            {
                // This is the live list, not a copy. Adding a child while it is being enumerated,
                // for example during Update, throws InvalidOperationException.
                return m_Children;
            }
        }

        /**
         * Summary:
         *  - This method controls how deeply nested this control is 
         *  while being rendered on the screen.
         */
        public Vector2 Padding
        {
            get;
            set;
        }
        #endregion

        #region Protected Members
        protected List<UIControl> m_Children;
        #endregion
        #region IUIControl Members
        public override void LoadFromXML(XElement node)
        {
            UIContainerConfig config = new UIContainerConfig(node);
            LoadFromConfig(config);
        }

        public override void LoadFromConfig(Animatable2DConfig config)
        {
            // The config must be a UIContainerConfig. Any other type makes c null, and reading
            // c.Padding then throws NullReferenceException.
            UIContainerConfig c = config as UIContainerConfig;
            base.LoadFromConfig(c);
            Padding = c.Padding;
            foreach (UIControlConfig childConfig in c.Children)
            {
                // Children are built with the container's current Font, so it must be set before
                // loading.
                UIControl control = UIControlLoader.LoadUIControl(childConfig, Font);
                this.AddUIItem(control);
            }
        }
        #endregion
        #region Abstract Properties
        /**
         * Summary:
         *  - This abstract method exposes which SpriteFont this control will render text 
         *  using.
         */
        public abstract SpriteFont Font
        {
            get;
            set;
        }
        #endregion
    }
}
