using SelbeVan.Xna;
using Microsoft.Xna.Framework;

namespace PelrabexXna
{
  public class PieceSelector : GenericSpriteControl
  {
    private static Animatable2DConfig Config;

    /// <summary>
    /// This runs once for the type, so the "Selector" resource must be loaded before any
    /// PieceSelector is first used.
    /// </summary>
    static PieceSelector()
    {
      Config = GameContext.Resources.GetResource<Animatable2DConfig>("Selector");
    }

    public PieceSelector()
    {
      m_Sprite = SpriteLoader.CreateSprite(Config);
    }

    //x-coord on the board (0 = farthest left)
    public int BoardPosX
    {
      get;
      set;
    }

    //y-coord on the board (0 = topmost)
    public int BoardPosY
    {
      get;
      set;
    }
  }
}
