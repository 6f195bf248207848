/*
 * Central string keys shared across the library: resource and animation names looked up at run
 * time, sound cue names, and the element and attribute names the XML loaders read. Lookups match
 * the string values, not the constant names, so editing a value changes what content must be
 * called. FadeDownAnim, for instance, resolves to "ScreenFadeDownAnim".
 */
namespace SelbeVan.Xna
{
	public class Constants
	{
		// Resources
		public const string BlackBackground = "BlackBackground";

		// Animatable2D animations 
		public const string FadeDownAnim = "ScreenFadeDownAnim";
		public const string FadeUpAnim = "ScreenFadeUpAnim";
		public const string DialogSlideOutAnim = "DialogSlideOutAnim";
		public const string DialogSlideOutOpacityAnim = "DialogSlideOutOpacityAnim";
		public const string DialogSlideInAnim = "DialogSlideInAnim";
		public const string DialogSlideInOpacityAnim = "DialogSlideInOpacityAnim";
		public const string InfoDlgBackgroundConfig = "InfoDlgBackgroundConfig";
		public const string DialogBackground = "DialogBackground";

		/// <summary>
		/// Cue name strings, nested so callers reference them as Constants.Cues followed by the
		/// name.
		/// </summary>
		public class Cues
		{
			public const string SelectionChanged = "SelectionChanged";
			public const string ItemSelected = "ItemSelected";
		}

		/// <summary>
		/// Internal, so these XML names are visible only inside this assembly; attribute names
		/// follow the element constant they belong with.
		/// </summary>
		internal class XML
		{
			public const string AnimationElem = "Animation";
			public const string AnimPlayAttr = "playType";
			public const string AnimPropertyAttr = "propertyType";
			public const string StartTimeAttr = "startTime";
			public const string EndTimeAttr = "endTime";
			public const string AnimUpdateTypeAttr = "updateType";
			
			public const string FrameElem = "Frame";
			public const string TexCoordsAttr = "uvCoords";
			public const string FrameLengthMSAttr = "lengthMS";

			public const string KeyElem = "keyFrame";
			public const string NumRepeatsAttr = "numRepeats";
			public const string StartValueAttr = "startVal";
			public const string EndValueAttr = "endVal";

			public const string LayeredSpriteElem = "LayeredSprite";

			public const string SpriteElem = "Sprite";
			public const string SpriteTextureAttr = "texID";
			public const string OriginAttr = "origin";
			public const string PositionAttr = "position";
			public const string RotationAttr = "rotation";
			public const string ScaleAttr = "scale";
			public const string ColorAttr = "color";
			public const string OpacityAttr = "opacity";

			public const string AssetElem = "Asset";

			/// <summary>
			/// A ResourceFile element gives its file through the "name" attribute rather than
			/// "value".
			/// </summary>
			public const string ResourceFileElem = "ResourceFile";
			public const string ResourceFileNameAttr = "name";

			public const string ValueAttr = "value";
		}
	}
}
