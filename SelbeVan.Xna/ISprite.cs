using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SelbeVan.Xna
{
    /// <summary>
    /// Arranges all the standard methods of a Game object so you automatically
    /// implement most all you need.
    /// It's kind of a spin off of the IGameScreen interface.
    /// </summary>
    public interface ISprite : IAnimatable2d
    {
        #region .ctor

        /// <summary>
        /// There are two set-up routes, an XML node or an Animatable2DConfig. GenericSpriteControl
        /// forwards either one.
        /// </summary>
        void Load( System.Xml.Linq.XElement node );
        void Load( Animatable2DConfig conf );

        #endregion
      
        /// <summary>
        /// These run inside a SpriteBatch, so the caller must call Begin before them and End after
        /// them.
        /// </summary>
        void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, Vector2 offset, SpriteEffects effect);
        void DrawSpriteDuringSpriteBatch( SpriteBatch spriteBatch, Vector2 offset );
        /// <summary>
        /// Takes an opacity byte, 0 to 255, instead of an offset.
        /// </summary>
        void DrawSpriteDuringSpriteBatch( SpriteBatch spriteBatch, byte opacity );

        void UpdateSprite( GameTime gameTime );
        void DrawSpriteDuringSpriteBatch( SpriteBatch spriteBatch );

        void LoadContent( ContentManager Content );
        void UnloadContent( ContentManager Content );

        #region Attributes

        float Width { get; set; }
        float Height { get; set; }

        /// <summary>
        /// Read-only, unlike Width and Height.
        /// </summary>
        float ScaledWidth { get; }
        float ScaledHeight { get; }

        Vector2 Size { get; }
        Vector2 Origin { get; set; }

        IEnumerable<SpriteLayer> SpriteLayers { get; } 

        #endregion
    }
}
