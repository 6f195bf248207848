/*
 * Horizontal alignment choices; Left is zero, Center one, Right two.
 */
namespace SelbeVan.Xna
{
    public enum Alignment
    {
        Left = 0,
        Center,
        Right
    }
}
