/*
 * Names of XML elements and attributes, and text tokens, for UI menu and dialog definitions;
 * MenuElem and InfoDialogElem equal the element names GameContext registers resource converters
 * for, so changing either string needs a matching change there.
 */
using Microsoft.Xna.Framework.Input;
using SelbeVan.Xna;

namespace SelbeVan.Xna
{
	/// <summary>
	/// Constants for parsing ui command definitions
	/// </summary>
	public class UIConstants
	{
		public const string MenuElem				= "Menu";
		public const string InfoDialogElem			= "InfoDialog";
		public const string PaddingAttr				= "padding";
		public const string UidAttr					= "uid";
		public const string MenuItemElem			= "MenuItem";
		public const string LabelElem				= "Label";
		public const string ScrollBarMenuItemElem	= "ScrollBarMenuItem";
		public const string ItemPaddingAttr			= "itemPadding";
		public const string TextAttr				= "text";
		public const string TagAttr					= "tag";
		public const string MarginAttr				= "margin";
		public const string FormatsElem				= "Formats";
		public const string FormatElem				= "Format";
		public const string FormatAttr				= "format";
		public const string ReplacementSpriteAttr	= "sprite";
		public const string UnselectedTextColorAttr = "unselectedTextColor";
		public const string SelectedTextColorAttr	= "selectedTextColor";
		public const string MinValueAttr			= "minValue";
		public const string MaxValueAttr			= "maxValue";
		public const string CurrentValueAttr		= "currentValue";
		public const string ValueStepAttr			= "valueStep";
		public const string IsVerticalAttr			= "isVertical";
		public const string DefaultSelectionAttr	= "defaultSelection";
		public const string LinesListElem			= "Lines";
		public const string LineElem				= "l";

		/// <summary>
		/// The command tag and the three delimiter characters below form one syntax, so definitions
		/// written against them break if any of the four changes.
		/// </summary>
		public const string CommandTag				= "cmd:";
		public const char	CommandParamsBegin		= '(';
		public const char	CommandParamsEnd		= ')';
		public const char	CommandParamSeparator	= ',';
		public const string UidTag					= "uid:";
		/// <summary>
		/// This is an attribute name, not a tag: unlike CommandTag and UidTag it has no trailing
		/// colon.
		/// </summary>
		public const string BackActionAttr			= "backActionIndex";
	}
}
