using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SelbeVan.Xna
{
    /// <summary>
    /// Arranges all the standard methods of a screen of input, so just add that 
    /// and you're done in the gamescreenmgr
    /// </summary>
    public interface IGameScreen
    {
        #region .ctor
        #endregion
               
        #region API

        string ScreenName { get; }
        /// <summary>
        /// Loading and activation are separate flags, so a screen can be loaded while inactive.
        /// </summary>
        void Load( GraphicsDevice graphicsDevice, ContentManager content );
        void Unload();
        bool IsLoaded { get;}
        void Activate();
        void Activate( SwitchScreenEventArgs args );
        void Deactivate();
        bool IsActive { get;}
 
        void Update(GameTime gameTime);
        void Draw();

        /// <summary>
        /// Receives the new width and height of the screen.
        /// </summary>
        void OnScreenResolutionChanged( int width, int height );

        #region events

        /// <summary>
        /// Event args use SwitchScreenEventArgs, the same type that Activate accepts.
        /// </summary>
        event EventHandler<SwitchScreenEventArgs> SwitchScreen;

        #endregion

        #endregion
    }
}
