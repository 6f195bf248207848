/*
 * Names the sprite properties an animation can drive, numbered from zero.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SelbeVan.Xna
{
    public enum AnimPropertyEnum
    {
        Position = 0,
        Rotation,
        Scale,
        Color,
        Opacity,
        Frame, //OBSOLETE, replace with UVCoords
        UVCoords,
        /// <summary>
        /// Equals seven, the count of entries above it.
        /// </summary>
        NumAnimationTypes
    }
}
