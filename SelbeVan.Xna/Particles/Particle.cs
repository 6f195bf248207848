namespace SelbeVan.Xna.Particles
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Default single particle that should be useful for most circumstances.
    /// </summary>
    public class Particle : IParticle
    {
        /// <summary>
        /// Occurs when your particle has been destroyed.
        /// </summary>
        public event EventHandler<EventArgs> ParticleDoneDestroying;

        /// <summary>
        /// Gets or sets the sprite that the particle will draw.
        /// </summary>
        public ISprite Sprite { get; set; }

        /// <summary>
        /// Gets or sets how long the particle should be alive.
        /// </summary>
        public TimeSpan Lifetime { get; set; }

        /// <summary>
        /// Gets or sets how long it has been alive.
        /// </summary>
        public TimeSpan CurrentTimeAlive { get; set; }

        /// <summary>
        /// Gets or sets the position of the particle (one element is unused - z).
        /// </summary>
        public Vector3 Position { get; set; }

        /// <summary>
        /// Gets or sets the velocity of the particle.
        /// </summary>
        public Vector2 Velocity { get; set; }

        /// <summary>
        /// Gets or sets the angle (in radians) that the particle is facing, where 0.0f is directly up.
        /// </summary>
        public float Angle { get; set; }

        /// <summary>
        /// Updates the particle based on a full elapsed time step.
        /// </summary>
        /// <param name="elapsedTime">The time between updates.</param>
        public void Update(GameTime elapsedTime)
        {
            // Pushes this frame's position and angle into the sprite before its update, dropping
            // Z. Sprite must be set before Update, Render or EnqueueAnimation is called, or they
            // throw NullReferenceException.
            Sprite.Position = new Vector2(this.Position.X, this.Position.Y);
            Sprite.Rotation = this.Angle;
            Sprite.UpdateSprite(elapsedTime);
        }

        /// <summary>
        /// Renders the particle in the time you call this function.
        /// </summary>
        /// <param name="batch">The SpriteBatch to render the sprite onto.</param>
        public void Render(SpriteBatch batch)
        {
            Sprite.DrawSpriteDuringSpriteBatch(batch);
        }

        /// <summary>
        /// Renders the particle in the time you call this function, with a custom opacity.
        /// </summary>
        /// <param name="batch">The SpriteBatch to render the sprite onto.</param>
        /// <param name="opacity">The opacity with which to draw the sprite.</param>
        public void Render(SpriteBatch batch, byte opacity)
        {
            Sprite.DrawSpriteDuringSpriteBatch(batch, opacity);
        }

        /// <summary>
        /// Used for setting the particle to be inactive if it has no children particles to keep track of.
        /// </summary>
        public void DestroyParticle()
        {
            // Only raises the event; no state of the particle or its sprite is reset here. With no
            // subscribers, calling this has no effect.
            if (ParticleDoneDestroying != null)
            {
                ParticleDoneDestroying(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Enqueues an animation on the particle (wherein the animation will affect the particle's sprite.).
        /// </summary>
        /// <param name="anim">The animation to add.</param>
        public void EnqueueAnimation(IAnimation anim)
        {
            Sprite.EnqueueAnimation(anim);
        }
    }
}
