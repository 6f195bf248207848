/*
 * Groups one scene's background sprite, optional foreground sprite and particle system. It updates
 * all three in one call and draws each layer through its own method, so the caller can order the
 * layers within its sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Xna;
using SelbeVan.Common;
using SelbeVan.Xna.Particles;

namespace PelrabexXna
{
	public class BackgroundSet
	{
		public ISprite Background;		
		public ISprite Foreground;
		
		public ParticleSystem BackgroundSystem;

		public void UpdateBackgroundSection(GameTime gameTime)
		{				
			Background.UpdateSprite(gameTime);

			// Only Foreground may be null. Background and BackgroundSystem are used without a
			// check, so they must be assigned before any update or draw.
			if(Foreground != null)
				Foreground.UpdateSprite(gameTime);
				
			BackgroundSystem.UpdateParticles(gameTime);
		}

		public void DrawBackgroundImage(SpriteBatch spriteBatch)
		{
			Background.DrawSpriteDuringSpriteBatch(spriteBatch);	
		}
		
		public void DrawForegroundImage(SpriteBatch spriteBatch)
		{
			if(Foreground != null)	
				Foreground.DrawSpriteDuringSpriteBatch(spriteBatch);
				
		}
		
		public void DrawParticles(SpriteBatch spriteBatch)
		{
			BackgroundSystem.DrawParticles(spriteBatch);
		}
	}
}
