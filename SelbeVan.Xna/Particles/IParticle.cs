using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SelbeVan.Xna.Particles
{
    public interface IParticle
    {
        /// <summary>
        /// Particle times are TimeSpans, not the millisecond ints that animations use.
        /// </summary>
        TimeSpan Lifetime { get; set; }
        TimeSpan CurrentTimeAlive { get; set; }

        /// <summary>
        /// Position has three components, like IParticleSource.Position, while Velocity has only X
        /// and Y.
        /// </summary>
        Vector3 Position { get; set; }
        Vector2 Velocity { get; set; }
        float Angle { get; set; }

        void Render( SpriteBatch batch );
        /// <summary>
        /// opacity is a byte, 0 to 255.
        /// </summary>
        void Render( SpriteBatch batch, byte opacity );
        void Update( GameTime elapsedTime );

        void DestroyParticle(); //make it 'watched' but inactive

        #region IAnimatable-ish methods that you want to implement

        void EnqueueAnimation( IAnimation anim );
        event EventHandler<EventArgs> ParticleDoneDestroying; //watchable animation finished
                                                      //event, only when they set property
                                                      //of IsDestroyed to true

        #endregion
    }
}
