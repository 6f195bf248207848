using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using SelbeVan.Common;

namespace SelbeVan.Xna
{
    /**
     * Summary:
     *  - UIControl that behaves like a scroll bar. This is meant to be used in
     *  conjunction with some UI tree item, such as a ScrollableUIListBoxControl
     *  to control the scroll position of that tree. This control is also used
     *  for value things like the audio sliders in the options menu.
     */
    public class ScrollBarControl : UIControl
    {
        /// <summary>
        /// These defaults match the ScrollBarControlConfig attribute defaults. MinValue and
        /// MaxValue are set before CurrentValue because the setter clamps against them.
        /// </summary>
        public ScrollBarControl() : base()
        {
            MinValue = 0;
            MaxValue = 10;
            CurrentValue = 5;
            ValueStep = 1;
            Color = Color.White;
        }

        /**
          * Summary:
          *  - Loads the slider background and thumb graphics.
          */
        public override void OnLoad(ContentManager contentMgr)
        {
            base.OnLoad(contentMgr);

            m_Background = contentMgr.Load<Texture2D>("slider");
            // Shifts the background up by half its height so it sits vertically centred on
            // Position. With integer division, a height of 25 gives -12.
            backgroundOffset = new Vector2(0, -m_Background.Height / 2);
            
            m_ThumbTexture = contentMgr.Load<Texture2D>("scrollbar_thumb3");
            // The thumb's vertical offset is a fixed -12 whatever the thumb texture's size.
            m_CurrentThumbOffset = new Vector2(0, -12);

            // This needs m_Background loaded, so it must follow the texture load, and
            // ControlLength must be set before OnLoad.
            CalculateLayout();
        }

        /**
         * Summary:
         *  - Calculates successive animation positions for the slider bar thumb.
         *  
         * Params:
         *  - Time slicing information.
         */
        public override bool Update(GameTime elapsedTime)
        {
            // Maps the value linearly onto 32..572 pixels along X. For example, min 0, max 10 and
            // current 5 give 540 * 0.5 + 32 = 302. It uses neither IsVertical nor ControlLength,
            // and MaxValue must be greater than MinValue for a meaningful position.
            m_CurrentThumbOffset.X = 540 * ((CurrentValue - MinValue) / (MaxValue - MinValue)) + 32;

            // Always returns false, so the bar never reports that it consumed input.
            return false;
        }

        /**
         * Summary:
         *  - Draws the scroll bar and the thumb.
         * 
         * Params:
         *  - Sprite batch renderer.
         */
        public override void DrawDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(m_Background, Position + backgroundOffset, Color);
            spriteBatch.Draw(m_ThumbTexture, Position + m_CurrentThumbOffset, Color);
        }

        /**
         * Summary:
         *  - Recalculates height and width if necessary.
         */
        private void CalculateLayout()
        {
            // A horizontal bar is ControlLength wide and as tall as the background; a vertical bar
            // swaps the two.
            Width = IsVertical ? m_Background.Height : ControlLength;
            Height = IsVertical ? ControlLength : m_Background.Height;
        }

        #region Public Properties
        /**
         * Summary:
         *  - Is the scroll bar vertical (true) or horizontal (false).
         */
        public bool IsVertical
        {
            get;
            set;
        }

        /**
         * Summary:
         *  - Minimum value the 'current value' can be.
         */
        public float MinValue
        {
            get;
            set;
        }

        /**
         * Summary:
         *  - Maximum value the 'current value' can be.
         */
        public float MaxValue
        {
            get;
            set;
        }

        /**
         * Summary:
         *  - Controls the step increment/decrement calls made when
         *  the thumb is moved.
         */
        public float ValueStep
        {
            get;
            set;
        }

        /**
         * Summary:
         *  - The current value of the bar control. This gets updated
         *  based off the thumb position.
         */
        public float CurrentValue
        {
            get 
            {
                return m_CurrentValue;
            }
            // The value is clamped into [MinValue, MaxValue]. Changing MinValue or MaxValue later
            // does not re-clamp a value already stored.
            set
            {
                float oldValue = m_CurrentValue;

                if (value < MinValue)
                {
                    m_CurrentValue = MinValue;
                }
                else if (value > MaxValue)
                {
                    m_CurrentValue = MaxValue;
                }
                else
                {
                    m_CurrentValue = value;
                }

                RaiseValueChangedEvent(oldValue);
            }
        }

        protected void RaiseValueChangedEvent(float oldValue)
        {
            // The event fires only when the stored, clamped value actually changes, so stepping
            // past a limit raises nothing.
            if (oldValue != m_CurrentValue)
            {
                if (ValueChanged != null)
                {
                    ValueChanged(this, new ScrollBarValueChangedEventArgs(oldValue, m_CurrentValue));
                }
            }
        }

        /**
         * Summary:
         *  - Length of the control. If vertial, this is the height property, otherwise
         *  it's the width.
         */
        public int ControlLength
        {
            get
            {
                return m_ControlLength;
            }
            set
            {
                m_ControlLength = value;
            }
        }
        #endregion
        #region Public Methods
        /**
         * Summary:
         *  - Decrements the current value by ValueStep amount.
         */
        public void DecreaseValue()
        {
            // At MinValue the result clamps back to MinValue and no ValueChanged is raised.
            CurrentValue -= ValueStep;
        }

        /**
         * Summary:
         *  - Increments the current value by ValueStep amount.
         */
        public void IncreaseValue()
        {
            CurrentValue += ValueStep;
        }
        #endregion
        #region Events
        public event EventHandler<ScrollBarValueChangedEventArgs> ValueChanged;
        #endregion

        #region Private Members
            private Texture2D m_ThumbTexture;
            private Texture2D m_Background;
            private Vector2 backgroundOffset;
            private Vector2 m_CurrentThumbOffset;
            private float m_CurrentValue;
            private int m_ControlLength;
        #endregion

        #region UIControl LoadFromXML

        public override void LoadFromConfig(Animatable2DConfig config)
        {
            ScrollBarControlConfig c = config as ScrollBarControlConfig;
            // Order matters: the range must be set before CurrentValue. With a default max of 10
            // and a config of max 100 and current 50, setting CurrentValue first would clamp it to
            // 10. The config must be a ScrollBarControlConfig.
            base.LoadFromConfig(config);
            MinValue = c.MinValue;
            MaxValue = c.MaxValue;
            CurrentValue = c.CurrentValue;
            ValueStep = c.ValueStep;
            IsVertical = c.IsVertical;
        }

        #endregion
    }

    public class ScrollBarControlConfig : UIControlConfig
    {
        public ScrollBarControlConfig(System.Xml.Linq.XElement node) : base(node){}

        public bool IsVertical
        {
            get;
            private set;
        }

        public float MinValue
        {
            get;
            private set;
        }

        public float MaxValue
        {
            get;
            private set;
        }

        public float ValueStep
        {
            get;
            private set;
        }

        public float CurrentValue
        {
            get;
            private set;
        }

        /// <summary>
        /// The defaults here mirror the ScrollBarControl constructor.
        /// </summary>
        public override void LoadFromXml(System.Xml.Linq.XElement node)
        {
            base.LoadFromXml(node);
            MinValue = XmlHelpers.GetFloatAttribute(node, "minValue", 0.0f);
            MaxValue = XmlHelpers.GetFloatAttribute(node, "maxValue", 10.0f);
            ValueStep = XmlHelpers.GetFloatAttribute(node, "valueStep", 1.0f);
            CurrentValue = XmlHelpers.GetFloatAttribute(node, "currentValue", 5.0f);
            IsVertical = XmlHelpers.GetBoolAttribute(node, "isVertical", false);
        }
    }
}
