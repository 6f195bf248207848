/*
 * Wraps an inner sprite held in m_Sprite and forwards every ISprite drawing, content, attribute
 * and animation call to it unchanged. Load passes the XML node or config to the inner sprite and
 * then subscribes to its AnimationFinished event, which is raised again with this wrapper as
 * sender. Nothing here assigns m_Sprite, so a derived class must set it before any member is
 * called. Unload only detaches the event relay; content is released separately through
 * UnloadContent.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Content;
using SelbeVan.Common;

namespace SelbeVan.Xna
{
    public class GenericSpriteControl: ISprite
    {
        /// <summary>
        /// Every member dereferences this, so a null value makes any call throw
        /// NullReferenceException.
        /// </summary>
        protected ISprite m_Sprite;

        /// <summary>
        /// Subscribes after the inner load, so a finish raised during that load is not relayed;
        /// each Load call adds one more handler.
        /// </summary>
        public void Load(XElement node)
        {
            m_Sprite.Load( node );

            m_Sprite.AnimationFinished += OnSpriteLayerAnimationFinished;
        }

        /// <summary>
        /// Same order as the XML overload: load the inner sprite first, then attach the relay.
        /// </summary>
        public void Load( Animatable2DConfig conf )
        {
            m_Sprite.Load( conf );

            m_Sprite.AnimationFinished += OnSpriteLayerAnimationFinished;
        }

        /// <summary>
        /// Removes one relay handler, matching one Load call; the inner sprite itself stays loaded.
        /// </summary>
        public void Unload()
        {
            m_Sprite.AnimationFinished -= OnSpriteLayerAnimationFinished;
        }

        /// <summary>
        /// Keeps the inner event args but substitutes this object as sender; with no subscribers
        /// nothing is raised.
        /// </summary>
        private void OnSpriteLayerAnimationFinished( object sender, AnimationFinishedEventArgs e )
        {
            if( AnimationFinished != null )
                AnimationFinished( this, e );
        }

        #region ISprite Members

        #region DrawSpriteDuringSpriteBatch

        /// <summary>
        /// Virtual, so a derived control can extend drawing; the base just passes offset and effect
        /// through.
        /// </summary>
        public virtual void DrawSpriteDuringSpriteBatch( SpriteBatch spriteBatch, Vector2 offset, SpriteEffects effect )
        {
            m_Sprite.DrawSpriteDuringSpriteBatch( spriteBatch, offset, effect );
        }

        public virtual void DrawSpriteDuringSpriteBatch( SpriteBatch spriteBatch, Vector2 offset )
        {
            m_Sprite.DrawSpriteDuringSpriteBatch( spriteBatch, offset );
        }

        public virtual void DrawSpriteDuringSpriteBatch( SpriteBatch spriteBatch, byte opacity )
        {
            m_Sprite.DrawSpriteDuringSpriteBatch( spriteBatch, opacity );
        }

        /// <summary>
        /// Forwards the frame update; this wrapper keeps no per-frame state of its own.
        /// </summary>
        public virtual void UpdateSprite( GameTime gameTime )
        {
            m_Sprite.UpdateSprite( gameTime );
        }

        public virtual void DrawSpriteDuringSpriteBatch( SpriteBatch spriteBatch )
        {
            m_Sprite.DrawSpriteDuringSpriteBatch( spriteBatch );
        }

        /// <summary>
        /// Content goes through the inner sprite with the same ContentManager for both loading and
        /// unloading.
        /// </summary>
        public virtual void LoadContent( ContentManager Content )
        {
            m_Sprite.LoadContent( Content );
        }

        public virtual void UnloadContent( ContentManager Content )
        {
            m_Sprite.UnloadContent( Content );
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Sizes are stored only in the inner sprite, so ScaledWidth, ScaledHeight and Size below
        /// read its values too.
        /// </summary>
        public float Width
        {
            get
            {
                return m_Sprite.Width;
            }
            set
            {
                m_Sprite.Width = value;
            }
        }

        public float Height
        {
            get
            {
                return m_Sprite.Height;
            }
            set
            {
                m_Sprite.Height = value;
            }
        }

        public float ScaledWidth
        {
            get { return m_Sprite.ScaledWidth; }
        }

        public float ScaledHeight
        {
            get { return m_Sprite.ScaledHeight; }
        }

        public Vector2 Size
        {
            get { return m_Sprite.Size; }
        }

        public Vector2 Origin
        {
            get
            {
                return m_Sprite.Origin;
            }
            set
            {
                m_Sprite.Origin = value;
            }
        }

        /// <summary>
        /// Position, scale, rotation, opacity and color read and write the inner sprite, with no
        /// copy kept here.
        /// </summary>
        public Vector2 Position
        {
            get
            {
                return m_Sprite.Position;
            }
            set
            {
                m_Sprite.Position = value;
            }
        }

        public Vector2 Scale
        {
            get
            {
                return m_Sprite.Scale;
            }
            set
            {
                m_Sprite.Scale = value;
            }
        }

        public float Rotation
        {
            get
            {
                return m_Sprite.Rotation;
            }
            set
            {
                m_Sprite.Rotation = value;
            }
        }

        public byte Opacity
        {
            get
            {
                return m_Sprite.Opacity;
            }
            set
            {
                m_Sprite.Opacity = value;
            }
        }

        public Color Color
        {
            get
            {
                return m_Sprite.Color;
            }
            set
            {
                m_Sprite.Color = value;
            }
        }

        /// <summary>
        /// A null rectangle is forwarded as null in both directions.
        /// </summary>
        public Rectangle? UVCoords
        {
            get
            {
                return m_Sprite.UVCoords;
            }
            set
            {
                m_Sprite.UVCoords = value;
            }
        }

        public IEnumerable<SpriteLayer> SpriteLayers
        {
            get { return m_Sprite.SpriteLayers; }
        }

        #endregion

        #region IAnimatable Members

        public bool IsAnimating
        {
            get { return m_Sprite.IsAnimating; }
        }

        public void StartAnimations()
        {
            m_Sprite.StartAnimations();
        }

        public void StopAnimations()
        {
            m_Sprite.StopAnimations();
        }

        public void PauseAnimations()
        {
            m_Sprite.PauseAnimations();
        }

        /// <summary>
        /// Shorter overloads forward to the inner sprite's matching overloads, which supply any
        /// defaults.
        /// </summary>
        public void EnqueueAnimation( IAnimation anim, int startingTime, bool autoDequeue )
        {
            m_Sprite.EnqueueAnimation( anim, startingTime, autoDequeue );
        }

        public void EnqueueAnimation( IAnimation anim, int startingTime )
        {
            m_Sprite.EnqueueAnimation( anim, startingTime );
        }

        public void EnqueueAnimation( IAnimation anim )
        {
            m_Sprite.EnqueueAnimation( anim );
        }

        public IAnimation GetEnqueuedAnimation( AnimPropertyEnum property )
        {
            return m_Sprite.GetEnqueuedAnimation( property );
        }

        public void DequeueAnimation( AnimPropertyEnum property )
        {
            m_Sprite.DequeueAnimation( property );
        }

        public void UpdateAnimations( int elapsedTimeMS )
        {
            m_Sprite.UpdateAnimations( elapsedTimeMS );
        }

        /// <summary>
        /// Raised only through the relay, so it fires between Load and the matching Unload.
        /// </summary>
        public event EventHandler<AnimationFinishedEventArgs> AnimationFinished;

        #endregion

        #endregion
    }
}
