using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using SelbeVan.Common;

namespace SelbeVan.Xna
{
    /// <summary>
    /// A sprite with a single SpriteLayer. Position, size-related, colour and animation members
    /// forward to that layer.
    /// </summary>
    public class SimpleSprite : ISprite, IAnimatable2d
    {
        public SimpleSprite()
        {
            m_SpriteLayer = new SpriteLayer();
        }

        #region Draw

        public void LoadContent(ContentManager Content)
        {
            // The texture name comes from the layer, so Load must run before LoadContent.
            m_Texture = Content.Load<Texture2D>(m_SpriteLayer.TextureID);
            Width = m_Texture.Width;
            Height = m_Texture.Height;

            // A zero origin is treated as unset and replaced by the centre; for a 64x32 texture
            // that is (32, 16). As a result, an explicit origin of (0, 0) always becomes the
            // centre.
            if (m_SpriteLayer.Origin.Equals(Vector2.Zero))
                Origin = new Vector2(Width / 2, Height / 2);

            // Each call adds another handler. Calling LoadContent twice without UnloadContent
            // re-raises AnimationFinished twice per layer event.
            m_SpriteLayer.AnimationFinished += new EventHandler<AnimationFinishedEventArgs>(OnSpriteLayerAnimationFinished);
        }

        void OnSpriteLayerAnimationFinished(object sender, AnimationFinishedEventArgs e)
        {
            // Re-raises the layer's event with this sprite as the sender.
            if (AnimationFinished != null)
                AnimationFinished(this, e);
        }

        public void UnloadContent(ContentManager Content)
        {
            // The texture is the content manager's, shared by every sprite that loads it: it disposes it when it unloads.
            m_SpriteLayer.AnimationFinished -= OnSpriteLayerAnimationFinished;
        }

        public void UpdateSprite(GameTime gameTime)
        {
            // Elapsed milliseconds are truncated to int, so a 16.67 ms frame advances animations
            // by 16 ms.
            this.UpdateAnimations((int)gameTime.ElapsedGameTime.TotalMilliseconds);
        }

        public void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            DrawSpriteDuringSpriteBatch(spriteBatch, Vector2.Zero);
        }

        public void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, Vector2 offset)
        {
            DrawSpriteDuringSpriteBatch(spriteBatch, offset, SpriteEffects.None);
        }

        public void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, Vector2 offset, SpriteEffects effect)
        {
            // A null UVCoords draws the whole texture; the layer depth is always 0.
            spriteBatch.Draw(m_Texture,
                            offset + Position,
                            UVCoords,
                            Color,
                            Rotation,
                            Origin,
                            Scale,
                            effect,
                            0);
        }
        Color tempColor;
        public void DrawSpriteDuringSpriteBatch(SpriteBatch spriteBatch, byte opacity)
        {
            tempColor = Color;
            // Scales alpha by opacity/255. For example, A = 200 and opacity 128 give 100.39, which
            // truncates to 100. This overload draws at Position with no offset.
            tempColor.A = (byte)(((float)Color.A * (float)opacity) / 255f);
            spriteBatch.Draw(m_Texture,
                            Position,
                            UVCoords,
                            tempColor,
                            Rotation,
                            Origin,
                            Scale,
                            SpriteEffects.None,
                            0);
        }
        #endregion
        #region Load Assets
        public void Load(XElement node)
        {
            m_SpriteLayer.Load(node);
        }

        public void Load(Animatable2DConfig config)
        {
            m_SpriteLayer.Load(config);
        }
        #endregion
        private Texture2D m_Texture;

        private SpriteLayer m_SpriteLayer;

        #region Animation
        public Rectangle? UVCoords { get { return m_SpriteLayer.UVCoords; } set { m_SpriteLayer.UVCoords = value; } }

        public IEnumerable<SpriteLayer> SpriteLayers
        {
            get
            {
                // Each read builds a new one-element list.
                List<SpriteLayer> layers = new List<SpriteLayer>();
                layers.Add(m_SpriteLayer);
                return layers;
            }
        }


        #endregion

        #region Properties

        #region Size
        private float m_Width;
        private float m_Height;
        public float Width
        {
            get
            {
                // While a Frame animation is queued and UVCoords is set, the size is the current
                // frame rectangle and the stored value is ignored. Otherwise it is the texture
                // size set in LoadContent.
                if (m_SpriteLayer.GetEnqueuedAnimation(AnimPropertyEnum.Frame) != null && UVCoords != null)
                    return UVCoords.Value.Width;
                else
                    return m_Width;
            }
            set { m_Width = value; }
        }
        public float Height
        {
            get
            {
                if (m_SpriteLayer.GetEnqueuedAnimation(AnimPropertyEnum.Frame) != null && UVCoords != null)
                    return UVCoords.Value.Height;
                else
                    return m_Height;
            }
            set { m_Height = value; }
        }
        /// <summary>
        /// Uses the frame-aware Width and Height above, multiplied by Scale.
        /// </summary>
        public float ScaledWidth { get { return Width * Scale.X; } }
        public float ScaledHeight { get { return Height * Scale.Y; } }
        public Vector2 Size { get { return new Vector2(Width, Height); } }
        #endregion

        public Vector2 Origin { get { return m_SpriteLayer.Origin; } set { this.m_SpriteLayer.Origin = value; } }
        public Vector2 Position { get { return m_SpriteLayer.Position; } set { m_SpriteLayer.Position = value; } }
        public Vector2 Scale { get { return m_SpriteLayer.Scale; } set { m_SpriteLayer.Scale = value; } }
        public float Rotation { get { return m_SpriteLayer.Rotation; } set { m_SpriteLayer.Rotation = value; } }
        public byte Opacity { get { return m_SpriteLayer.Opacity; } set { m_SpriteLayer.Opacity = value; } }
        public Color Color { get { return m_SpriteLayer.Color; } set { m_SpriteLayer.Color = value; } }
        #endregion

        #region IAnimatble2D
        public bool IsAnimating { get { return m_SpriteLayer.IsAnimating; } }
        public void StartAnimations() { m_SpriteLayer.StartAnimations(); }
        public void StopAnimations() { m_SpriteLayer.StopAnimations(); }
        public void PauseAnimations() { m_SpriteLayer.PauseAnimations(); }
        /// <summary>
        /// Add an animation to the queue, at the given starting time. Manual dequeue can also be specified.
        /// </summary>
        /// <param name="anim">Animation to enqueue</param>
        /// <param name="startingTime">Time in milliseconds the animation should start.</param>
        /// <param name="autoDequeue">If false, the animation will have to be manually dequeued, i.e. it will not automatically dequeue itself at the end of the animation.</param>
        public void EnqueueAnimation(IAnimation anim, int startingTime, bool autoDequeue) 
        { 
            m_SpriteLayer.EnqueueAnimation(anim, startingTime, autoDequeue); 
        }

        /// <summary>
        /// Add an animation to the queue, at the given starting time.
        /// </summary>
        /// <param name="anim">Animation to enqueue</param>
        /// <param name="startingTime">Time in milliseconds the animation should start.</param>
        public void EnqueueAnimation(IAnimation anim, int startingTime) 
        { 
            m_SpriteLayer.EnqueueAnimation(anim, startingTime); 
        }

        /// <summary>
        /// Add an animation to the queue.
        /// </summary>
        /// <param name="anim">The animation to add.</param>
        public void EnqueueAnimation(IAnimation anim) 
        { 
            m_SpriteLayer.EnqueueAnimation(anim); 
        }
        
        /// <summary>
        /// Retrieve the running animation with the particular animatbale property.
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        public IAnimation GetEnqueuedAnimation(AnimPropertyEnum property) { return m_SpriteLayer.GetEnqueuedAnimation(property); }

        /// <summary>
        /// Remove the animation with the particular animatbale property.
        /// </summary>
        /// <param name="property"></param>
        public void DequeueAnimation(AnimPropertyEnum property) { m_SpriteLayer.DequeueAnimation(property); }

        /// <summary>
        /// Update the animations that are running, update teh properties if needed.
        /// </summary>
        /// <param name="elapsedTimeMS"></param>
        public void UpdateAnimations(int elapsedTimeMS)
        {
            m_SpriteLayer.UpdateAnimations(elapsedTimeMS);
        }

        public event EventHandler<AnimationFinishedEventArgs> AnimationFinished;
        #endregion

    }
}
