/*
 * A sprite drawn as a stack of layers. Each layer has its own texture, position, rotation, origin,
 * scale, color and animations, which are combined with the sprite's own values when it is drawn.
 * Load builds the layers from a LayeredSpriteConfig. LoadContent then loads one texture per layer
 * and fills in default sizes and origins. UpdateSprite advances the sprite's animations and those
 * of every layer, and the Draw overloads render the layers in list order, so later layers are
 * drawn over earlier ones.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using SelbeVan.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SelbeVan.Xna
{
    public class LayeredSprite : SpriteBase
    {
        public List<SpriteLayer> m_SpriteLayers;
        /// <summary>
        /// Kept parallel to m_SpriteLayers: the texture at index i is drawn for layer i.
        /// LoadContent and AddSpriteLayer both append, so the indexes stay paired.
        /// </summary>
        private List<Texture2D> m_Textures;
        /// <summary>
        /// Scratch color reused by the opacity overload of the draw method.
        /// </summary>
        private Color col;

        public LayeredSprite()
        {
            m_SpriteLayers = new List<SpriteLayer>();
            m_Textures = new List<Texture2D>();
        }

        public override void LoadContent(ContentManager Content)
        {
            int i = 0;
            for (i = 0; i < m_SpriteLayers.Count; ++i)
            {
                m_Textures.Add(Content.Load<Texture2D>(m_SpriteLayers[i].TextureID));
            }

            // The sprite's size comes from the first layer's texture. With no layers it falls back
            // to 64x64 with origin (32,32). A zero origin counts as unset and becomes the centre.
            if (m_Textures.Count > 0)
            {
                this.Width = m_Textures[0].Width;
                this.Height = m_Textures[0].Height;

                if (this.Origin.Equals(Vector2.Zero))
                {
                    this.Origin = new Vector2(Width / 2, Height / 2);
                }
            }
            else
            {
                if (this.Origin.Equals(Vector2.Zero))
                {
                    this.Origin = new Vector2(32, 32);
                }

                this.Width = 64;
                this.Height = 64;
            }

            for (i = 0; i < m_SpriteLayers.Count; ++i)
            {
                // A layer with a zero origin gets the sprite's centre, which comes from the first
                // texture's size, not from the layer's own texture.
                if (m_SpriteLayers[i].Origin.Equals(Vector2.Zero))
                {
                    m_SpriteLayers[i].Origin = new Vector2(Width / 2, Height / 2);
                }
            }
        }

        public override void UnloadContent(ContentManager Content)
        {
            // The textures are the content manager's, shared by every sprite that loads them: it disposes them when it unloads.
            m_Textures.Clear();
        }

        public override void UpdateSprite(GameTime gameTime)
        {
            // Elapsed time is truncated to whole milliseconds. The sprite's own animations run
            // before the layers' animations.
            this.UpdateAnimations((int)gameTime.ElapsedGameTime.TotalMilliseconds);

            for (int i = 0; i < m_SpriteLayers.Count; ++i)
            {
                m_SpriteLayers[i].UpdateAnimations((int)gameTime.ElapsedGameTime.TotalMilliseconds);
            }
        }

        public override void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            this.DrawSpriteDuringSpriteBatch(spriteBatch, Vector2.Zero);
        }

        public void AddSpriteLayer(SpriteLayer layer, Texture2D texture)
        {
            m_SpriteLayers.Add(layer);
            m_Textures.Add(texture);
        }


        public override void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, Vector2 offset)
        {
            this.DrawSpriteDuringSpriteBatch(spriteBatch, offset, SpriteEffects.None);
        }

        public override void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, Vector2 offset, SpriteEffects effect)
        {
            // Each channel of a layer's color is the sprite channel times the layer channel
            // divided by 255. Sprite R 255 with layer R 128 gives 128, and alphas of 128 and 128
            // give 64. Offset, sprite and layer positions add, rotations add and scales multiply.
            // The layer's origin and UV rectangle are used.
            Color colBlend = new Color();

            for (int i = 0; i < m_SpriteLayers.Count; ++i)
            {
                SpriteLayer l = m_SpriteLayers[i];

                colBlend.R = (byte)((float)(this.Color.R) * (float)l.Color.R / 255.0f);
                colBlend.G = (byte)((float)(this.Color.G) * (float)l.Color.G / 255.0f);
                colBlend.B = (byte)((float)(this.Color.B) * (float)l.Color.B / 255.0f);
                colBlend.A = (byte)((float)(this.Color.A) * (float)l.Color.A / 255.0f);

                spriteBatch.Draw(m_Textures[i], offset + this.Position + l.Position,
                    l.UVCoords,
                    colBlend,
                    this.Rotation + l.Rotation,
                    l.Origin,
                    this.Scale * l.Scale,
                    effect, 0f);
            }
        }


        public override void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, byte opacity)
        {
            // Uses the same color blend, but alpha also includes opacity: sprite A × layer A ×
            // opacity / 255², so 255, 255 and 128 give 128. This overload draws at the sprite
            // position, with no offset and no sprite effect.
            for (int i = 0; i < m_SpriteLayers.Count; ++i)
            {
                SpriteLayer l = m_SpriteLayers[i];

                col.R = (byte)((float)(this.Color.R) * (float)l.Color.R / 255.0f);
                col.G = (byte)((float)(this.Color.G) * (float)l.Color.G / 255.0f);
                col.B = (byte)((float)(this.Color.B) * (float)l.Color.B / 255.0f);

                float newAVal = (float)(l.Color.A) * (float)opacity / 255.0f;
                col.A = (byte)(this.Color.A * newAVal / 255.0f);

                spriteBatch.Draw(m_Textures[i], this.Position + l.Position,
                    l.UVCoords,
                    col,
                    this.Rotation + l.Rotation,
                    l.Origin,
                    this.Scale * l.Scale,
                    SpriteEffects.None, 0f);
            }
        }

        public Vector2 HalfSize
        {
            get
            {
                return new Vector2(Width / 2, Height / 2);
            }
        }

        public override void Load(XElement node)
        {
            LayeredSpriteConfig lspriteConfig = new LayeredSpriteConfig(node);
            this.Load(lspriteConfig);
        }

        public override void Load(Animatable2DConfig config)
        {
            // The direct cast throws InvalidCastException for any other config type. One layer is
            // appended per layer config, and a null array adds none.
            LayeredSpriteConfig lspriteConfig = (LayeredSpriteConfig)config;
            AnimationLoader.LoadAnimatableAttributes(this, config);
            this.Origin = lspriteConfig.Origin;

            if (lspriteConfig.SpriteLayerConfigs != null)
            {
                for (int i = 0; i < lspriteConfig.SpriteLayerConfigs.Length; ++i)
                {
                    SpriteLayer subSpr = new SpriteLayer();
                    subSpr.Load(lspriteConfig.SpriteLayerConfigs[i]);
                    m_SpriteLayers.Add(subSpr);
                }
            }
        }

        public override IEnumerable<SpriteLayer> SpriteLayers
        {
            get
            {
                return m_SpriteLayers;
            }
        }
    }
}
