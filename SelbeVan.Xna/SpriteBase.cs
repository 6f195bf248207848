/*
 * An abstract sprite base that declares the loading, updating and drawing members every sprite
 * must supply, and adds size members on top of Animatable2dBase. Width and Height are plain
 * virtual properties. ScaledWidth and ScaledHeight multiply them by Scale, so an override of Width
 * also changes ScaledWidth.
 */
using System.Xml.Linq;
using System.Collections.Generic;

using SelbeVan.Common;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SelbeVan.Xna
{
	#region class: SpriteBase (abstract)
	public abstract class SpriteBase : Animatable2dBase, ISprite
	{
		#region method: Constructors
		protected SpriteBase()
		{
		}
		#endregion

		#region method: ISprite Implementation
		public abstract void LoadContent(ContentManager Content);

		public abstract void UnloadContent(ContentManager Content);
		
		public abstract void UpdateSprite(GameTime gameTime);

		public abstract void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch);

		public abstract void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, Vector2 offset);

		public abstract void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, byte opacity);

		public abstract void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, Vector2 offset, SpriteEffects effect);

		public abstract void Load(XElement node);

		public abstract void Load(Animatable2DConfig config);

		public abstract IEnumerable<SpriteLayer> SpriteLayers{get;}
		#endregion

		#region property: Dimensions/Origen/Size
		// These are all virtual because they 
		// don't all necessarily be read-write
		// for every class that uses them
		public virtual float Width
		{
			get;
			set;
		}

		public virtual float Height
		{
			get;
			set;
		}

		public float ScaledWidth
		{
			// A width of 200 with a Scale.X of 0.5 gives 100.
			get { return Width * Scale.X; }
		}

		public float ScaledHeight
		{
			get { return Height * Scale.Y; }
		}

		public virtual Vector2 Origin
		{
			get;
			set;
		}

		/// <summary>
		/// Unscaled; use ScaledWidth and ScaledHeight for the scaled extent.
		/// </summary>
		public Vector2 Size
		{
			get
			{
				return new Vector2(Width, Height);
			}
		}
		#endregion
	} 
	#endregion
}
