/*
 * A menu item with a ScrollBarControl drawn beneath it. Opacity, drawing, updates and ValueChanged
 * subscriptions are passed through to the scroll bar. While the item is selected, horizontal menu
 * input steps the bar's value down or up. Settings come from a ScrollBarMenuItemConfig.
 */
using System;

using SelbeVan.Common;
using SelbeVan.Xna.Input;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace SelbeVan.Xna
{
	public class ScrollBarMenuItem : MenuItem
	{
		public ScrollBarMenuItem()
		{
			m_ScrollBar = new ScrollBarControl();
		}

		/// <summary>
		/// Base loading runs first; the scroll bar then loads with m_ContentManager and is drawn at
		/// half height.
		/// </summary>
		public override void OnLoad(ContentManager contentMgr)
		{
			base.OnLoad(contentMgr);
			// This pads the control we're going to place below it.
			m_ScrollBar.ControlLength = 575;
			
			m_ScrollBar.OnLoad(m_ContentManager);
			m_ScrollBar.Scale = new Vector2(1.0f, 0.5f);
		}

		public override float Width
		{
			get
			{
				return Math.Max(base.Width, m_ScrollBar.ScaledWidth);
			}
			set
			{
				base.Width = value;
			}
		}

		/// <summary>
		/// With a base height of 40 and a scaled bar height of 30, this reports 45.
		/// </summary>
		public override float Height
		{
			get
			{
				// remove 25.0f because current border doesn't scale with 
				// the below/control
				return base.Height + ScrollBar.ScaledHeight - 25.0f;
			}
			set
			{
				base.Height = value;
			}
		}

		public override byte Opacity
		{
			get
			{
				return base.Opacity;
			}
			set
			{
				base.Opacity = value;
				m_ScrollBar.Opacity = value;
			}
		}

		/// <summary>
		/// Update
		/// </summary>
		/// <returns>True if the x-axis is being consumed by the button</returns>
		public override bool Update(Microsoft.Xna.Framework.GameTime elapsedTime)
		{
			// True only when the item is selected and the input moved the value; the bar itself
			// updates every frame regardless.
			bool consumedEvent = false;

			base.Update(elapsedTime);

			if (IsSelected)
			{
				int change;
				InputManager.MenuMapping.HandleXSelectionInput(out change);
				if (change < 0)
				{
					m_ScrollBar.DecreaseValue();
					consumedEvent = true;
				}
				else if (change > 0)
				{
					m_ScrollBar.IncreaseValue();
					consumedEvent = true;
				}				
			}

			m_ScrollBar.Update(elapsedTime);

			return consumedEvent;
		}

		public override void DoLayout()
		{
			base.DoLayout();
			// The bar sits 20 units below the item's bottom, so position (100, 200) with height 40
			// puts it at (100, 260). The Position setter uses the same formula, so both must
			// change together.
			m_ScrollBar.Position = new Vector2(base.Position.X, base.Position.Y + 20.0f + base.Height);
		}

		public override void DrawDuringSpriteBatch(SpriteBatch spriteBatch)
		{
			base.DrawDuringSpriteBatch(spriteBatch);
			m_ScrollBar.DrawDuringSpriteBatch(spriteBatch);
		}

		public event EventHandler<ScrollBarValueChangedEventArgs> ValueChanged
		{
			add
			{
				m_ScrollBar.ValueChanged += value;
			}
			remove
			{
				m_ScrollBar.ValueChanged -= value;
			}
		}
		
		public override Vector2 Position
		{
			get
			{
				return base.Position;
			}
			set
			{
				base.Position = value;

				m_ScrollBar.Position = new Vector2(base.Position.X, base.Position.Y + 20.0f + base.Height);
			}
		}

		public ScrollBarControl ScrollBar
		{
			get
			{
				return m_ScrollBar;
			}
		}

		public override void LoadFromConfig(Animatable2DConfig config)
		{
			// A config of any other type makes this null, and the first assignment below then
			// throws NullReferenceException.
			var scrollBarConfig = config as ScrollBarMenuItemConfig;

			base.LoadFromConfig(config);

			m_ScrollBar.MinValue = scrollBarConfig.MinValue;
			m_ScrollBar.MaxValue = scrollBarConfig.MaxValue;
			m_ScrollBar.CurrentValue = scrollBarConfig.CurrentValue;
			m_ScrollBar.ValueStep = scrollBarConfig.ValueStep;
			m_ScrollBar.IsVertical = scrollBarConfig.IsVertical;
		}

		private ScrollBarControl m_ScrollBar;
	}
}
