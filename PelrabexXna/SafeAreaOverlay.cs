/*
 * Draws four translucent red strips over the parts of the viewport outside its TitleSafeArea. It
 * uses one white pixel texture, stretched and tinted for each strip. LoadContent must run before
 * Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PelrabexXna
{
    /// <summary>
    /// Shades the border of the screen outside the title-safe area (the inner 80% of the screen),
    /// to check a layout against what a television may cut off.
    /// </summary>
    public class SafeAreaOverlay : DrawableGameComponent
    {
        private SpriteBatch m_SpriteBatch;
        private Texture2D m_Texture;

        public SafeAreaOverlay(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Declared new rather than override, so it runs only when called through this type. Draw
        /// uses the batch and texture made here.
        /// </summary>
        public new void LoadContent()
        {
            m_SpriteBatch = new SpriteBatch(GraphicsDevice);
            m_Texture = new Texture2D(GraphicsDevice, 1, 1);
            m_Texture.SetData(new[] { Color.White });
        }

        public override void Draw(GameTime gameTime)
        {
            Rectangle screen = GraphicsDevice.Viewport.Bounds;
            Rectangle safe = GraphicsDevice.Viewport.TitleSafeArea;
            Color shade = new Color(255, 0, 0, 96);

            m_SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            // The top and bottom strips span the full width, while the side strips span only
            // safe.Height, so each corner is shaded once. With a 1280×720 screen and a safe area
            // of (64, 36, 1152, 648), the strips are: top (0,0,1280,36), bottom (0,684,1280,36),
            // left (0,36,64,648) and right (1216,36,64,648).
            m_SpriteBatch.Draw(m_Texture, new Rectangle(screen.Left, screen.Top, screen.Width, safe.Top - screen.Top), shade);
            m_SpriteBatch.Draw(m_Texture, new Rectangle(screen.Left, safe.Bottom, screen.Width, screen.Bottom - safe.Bottom), shade);
            m_SpriteBatch.Draw(m_Texture, new Rectangle(screen.Left, safe.Top, safe.Left - screen.Left, safe.Height), shade);
            m_SpriteBatch.Draw(m_Texture, new Rectangle(safe.Right, safe.Top, screen.Right - safe.Right, safe.Height), shade);
            m_SpriteBatch.End();
        }
    }
}
