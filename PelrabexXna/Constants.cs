/*
 * Holds only compile-time string constants, grouped in nested classes for XML element and
 * attribute names and for sound cue names, plus an enum of fifteen piece types. Because every
 * member is const, its value is copied into each caller when compiled, so changing a string
 * requires rebuilding everything that uses it.
 */
#region Using Directives


#endregion

namespace PelrabexXna
{
  public class Constants
  {
    public class XML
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

      public const string ValueAttr = "value";

      public const string AssetElem = "Asset";
      public const string ResourceFileElem = "ResourceFile";
      /// <summary>
      /// ResourceFileNameAttr and NameAttr share the value "name", so the two constants are
      /// interchangeable in any lookup.
      /// </summary>
      public const string ResourceFileNameAttr = "name";

      public const string NoDieFlag = "NoDie";

      //Attraction script file containing demo scripts
      public const string DemoScriptsResID = "AttractModeDemoScripts";
      public const string ScriptElem = "script";
      public const string NameAttr = "name";
    }

    //Defines sounds by names
    public class Cues
    {
      public const string SelectionChanged = "SelectionChanged";
      public const string LevelMusic = "LevelMusic";
      public const string ItemSelected = "ItemSelected";
      /// <summary>
      /// Member names and values differ here, and lookups match the value, so PiecesRotated
      /// resolves to the cue "Rotate".
      /// </summary>
      public const string PiecesRotated = "Rotate";
      public const string BombExploded = "BombExplode";
      public const string PiecesDestroyedNormal = "PiecesDestroyedNormal";
    }

    /// <summary>
    /// Values run 0 to 14 with no gaps: the five single colours take 0 to 4, and the ten two-colour
    /// combinations, each unordered pair once, take 5 to 14.
    /// </summary>
    public enum AvailPieceTypeEnum
    {
      Blue = 0,
      Green,
      Purple,
      Red,
      Yellow,
      BlueGreen,
      BluePurple,
      BlueRed,
      BlueYellow,
      GreenPurple,
      GreenRed,
      GreenYellow,
      PurpleRed,
      PurpleYellow,
      RedYellow
    };
  }
}
