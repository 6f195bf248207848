/*
 * Adds scroll bar settings to a menu item config, read from XML after the base attributes. Unless
 * the node says otherwise, the range is 0 to 10, the step 1, the starting value 5, and the bar
 * horizontal.
 */
using System.Xml.Linq;

using SelbeVan;
using SelbeVan.Common;
using SelbeVan.Xna;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SelbeVan.Xna
{
	public class ScrollBarMenuItemConfig : MenuItemControlConfig
	{
		/// <summary>
		/// The node is handed to the base constructor; this type does no reading of its own here.
		/// </summary>
		public ScrollBarMenuItemConfig(XElement node)
			:base(node)
		{
		}

		public override void LoadFromXml(XElement node)
		{
			base.LoadFromXml(node);

			MinValue = XmlHelpers.GetFloatAttribute(node, "minValue", 0.0f);
			MaxValue = XmlHelpers.GetFloatAttribute(node, "maxValue", 10.0f);
			ValueStep = XmlHelpers.GetFloatAttribute(node, "valueStep", 1.0f);
			CurrentValue = XmlHelpers.GetFloatAttribute(node, "currentValue", 5.0f);

			IsVertical = XmlHelpers.GetBoolAttribute(node, "isVertical", false);
		}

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

	}
}
