/*
 * Runs a bounded group of particles over time. A ParticleEmitter built from ParticleSystemConfig
 * supplies new particles each update. Every affector is told about each new particle and then
 * adjusts every particle on each update. Each particle then moves by its velocity and is bounced,
 * wrapped or destroyed at Bounds. A particle leaves the list when it raises
 * ParticleDoneDestroying. When the system's own lifetime passes, DestroyParticleSystem drops every
 * particle and raises ParticleSystemDead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;
using SelbeVan.Common;

namespace SelbeVan.Xna.Particles
{
    public class ParticleSystem
    {
        public bool IsAlive { get; protected set; }

        public TimeSpan Lifetime { get; private set; }
        public TimeSpan CurrentTimeAlive { get; private set; }

        List<IParticle> Particles { get; set; }

        public IParticleSource Source { get; set; }

        public Rectangle Bounds { get; set; }
        public ParticleBoundsBehavior BoundsBehavior { get; set; }

        public List<IParticleAffector> Affectors { get; set; }

	    public ParticleSystem()
	    {
            Particles = new List<IParticle>();
            Affectors = new List<IParticleAffector>();
            IsAlive = true;
	    }

        public void InitializeParticles(IParticleSource source, TimeSpan lifetime)
        {
            Source = source;
            Lifetime = lifetime;
        }
        public void UpdateParticles(GameTime elapsedTime)
        {
            if (!IsAlive)
            {
                return;
            }

            CurrentTimeAlive += elapsedTime.ElapsedGameTime;
            // TimeSpan.MinValue marks a system that never expires. If Lifetime was never set it is
            // zero, so the first update with positive elapsed time destroys the system.
            if (CurrentTimeAlive > Lifetime && Lifetime != TimeSpan.MinValue)
            {
                DestroyParticleSystem();
                return;
            }

            // Source must already be set through InitializeParticles or LoadFromConfig. A null
            // result means nothing was emitted this update.
            IList<IParticle> newparticles = Source.UpdateEmitter(elapsedTime);
            if (newparticles != null)
            {
                for (int i = 0; i < newparticles.Count(); i++)
                {
                    // Subscribing lets the particle remove itself from the list once it finishes
                    // destroying.
                    newparticles[i].ParticleDoneDestroying += new EventHandler<EventArgs>(ParticleSystem_ParticleDoneDestroying);
                    Particles.Add(newparticles[i]);

                    for (int ii = 0; ii < Affectors.Count; ii++)
                    {
                        Affectors[ii].NewParticleToAffect(newparticles[i]);
                    }
                }
            }
            
            for (int i = 0; i < Particles.Count; i++)
            {
                IParticle p = Particles[i];
                p.CurrentTimeAlive += elapsedTime.ElapsedGameTime;
                if (p.Lifetime != TimeSpan.MinValue && p.CurrentTimeAlive > p.Lifetime)
                {
                    // Expiry only starts the particle's destruction. The particle leaves the list
                    // when its ParticleDoneDestroying event fires.
                    p.DestroyParticle();
                }

                for (int ii = 0; ii < Affectors.Count; ii++)
                {
                    Affectors[ii].AffectParticle(p);
                }

                // Velocity is added once per update regardless of elapsed time, so speed is in
                // units per update.
                p.Position = Vector3.Add(p.Position, new Vector3(p.Velocity, 0.0f));

                switch (BoundsBehavior)
                {
                    case ParticleBoundsBehavior.BounceParticle:
                        HandleBounceParticleBounds(p);
                        break;
                    case ParticleBoundsBehavior.DestroyParticle:
                        HandleDestroyParticleBounds(p);
                        break;
                    case ParticleBoundsBehavior.WrapParticle:
                        HandleWrapParticleBounds(p);
                        break;
                }
                p.Update(elapsedTime);
            }
        }
        private void ParticleSystem_ParticleDoneDestroying(object sender, EventArgs e)
        {
            IParticle p = sender as IParticle;
            if (p != null)
            {
                RemoveParticleFromSystem(p);
            }
        }
        private void RemoveParticleFromSystem(IParticle particle)
        {
            // Removing a newly created delegate works because delegates with the same target and
            // method compare equal.
            particle.ParticleDoneDestroying -= new EventHandler<EventArgs>(ParticleSystem_ParticleDoneDestroying);
            Particles.Remove(particle);
        }
        public void DestroyParticleSystem()
        {
            IsAlive = false;
            // Walks backward so RemoveAt does not shift the unvisited entries. Particles are
            // unsubscribed and dropped without DestroyParticle being called on them.
            for (int i = Particles.Count - 1; i >= 0; i--)
            {
                Particles[i].ParticleDoneDestroying -= new EventHandler<EventArgs>(ParticleSystem_ParticleDoneDestroying);
                Particles.RemoveAt(i);
            }
            if (ParticleSystemDead != null)
            {
                ParticleSystemDead(this, EventArgs.Empty);
            }
        }
        
        public event EventHandler<EventArgs> ParticleSystemDead;

        private void OnFadeAnimDone(object sender, EventArgs e)
        {
            DestroyParticleSystem();
        }

        public void DrawParticles(SpriteBatch spriteBatch)
        {
            if (IsAlive)
            {
                for (int i = 0; i < Particles.Count; i++)
                {
                    Particles[i].Render(spriteBatch);
                }
            }
        }
        public void DrawParticles(SpriteBatch spriteBatch, byte opacity)
        {
            if (IsAlive)
            {
                for (int i = 0; i < Particles.Count; i++)
                {
                    Particles[i].Render(spriteBatch, opacity);
                }
            }
        }

        public void LoadXml(XElement node)
        {
            ParticleSystemConfig config = new ParticleSystemConfig();
            config.LoadFromXML(node);
            LoadFromConfig(config);
        }

        #region Particle Bounds Behaviors
        private void HandleBounceParticleBounds(IParticle p)
        {
            if (p.Position.X < Bounds.Left)
            {
                // Mirrors the overshoot back inside the edge, flips that velocity component, and
                // divides the whole velocity by 1.2. For example, with Left 0, X -5 becomes 5 and
                // velocity (-6, 3) becomes (5, 2.5). Per update at most one horizontal and one
                // vertical edge is handled.
                p.Position = new Vector3(Bounds.Left + (Bounds.Left - p.Position.X), p.Position.Y, p.Position.Z);
                p.Velocity = new Vector2(-p.Velocity.X, p.Velocity.Y);
                p.Velocity = Vector2.Divide(p.Velocity, 1.2f);
            }
            else if (p.Position.X > Bounds.Right)
            {
                p.Position = new Vector3(Bounds.Right - (p.Position.X - Bounds.Right), p.Position.Y, p.Position.Z);
                p.Velocity = new Vector2(-p.Velocity.X, p.Velocity.Y);
                p.Velocity = Vector2.Divide(p.Velocity, 1.2f);
            }

            if (p.Position.Y < Bounds.Top)
            {
                p.Position = new Vector3(p.Position.X, Bounds.Top + (Bounds.Top - p.Position.Y), p.Position.Z);
                p.Velocity = new Vector2(p.Velocity.X, -p.Velocity.Y);
                p.Velocity = Vector2.Divide(p.Velocity, 1.2f);
            }
            else if (p.Position.Y > Bounds.Bottom)
            {
                p.Position = new Vector3(p.Position.X, Bounds.Bottom - (p.Position.Y - Bounds.Bottom), p.Position.Z);
                p.Velocity = new Vector2(p.Velocity.X, -p.Velocity.Y);
                p.Velocity = Vector2.Divide(p.Velocity, 1.2f);
            }
        }
        private void HandleWrapParticleBounds(IParticle p)
        {
            if (p.Position.X < Bounds.Left)
            {
                // Re-enters from the opposite edge keeping the overshoot modulo the size. For
                // example, with Left 0 and Width 400, X -10 becomes 390 and X 410 becomes 10.
                p.Position = new Vector3(Bounds.Right - (Bounds.Left - p.Position.X) % Bounds.Width, p.Position.Y, p.Position.Z);
            }
            else if (p.Position.X > Bounds.Right)
            {
                p.Position = new Vector3(Bounds.Left + (p.Position.X - Bounds.Right) % Bounds.Width, p.Position.Y, p.Position.Z);
            }

            if (p.Position.Y < Bounds.Top)
            {
                p.Position = new Vector3(p.Position.X, Bounds.Bottom - (Bounds.Top - p.Position.Y) % Bounds.Height, p.Position.Z);
            }
            else if (p.Position.Y > Bounds.Bottom)
            {
                p.Position = new Vector3(p.Position.X, Bounds.Top + (p.Position.Y - Bounds.Bottom) % Bounds.Height, p.Position.Z);
            }
        }
        private void HandleDestroyParticleBounds(IParticle p)
        {
            // Touching an edge exactly still counts as inside.
            if (p.Position.X < Bounds.Left || p.Position.X > Bounds.Right || p.Position.Y < Bounds.Top || p.Position.Y > Bounds.Bottom)
            {
                p.DestroyParticle();
            }
        }
        #endregion

        #region Load/Parse
        public void LoadFromConfigBase(ParticleSystemConfig config)
        {
            // "-1" is matched as text; any other value is parsed as milliseconds.
            if (config.LifeTime.Equals("-1"))
            {
                //handled via a flag, now.
                Lifetime = TimeSpan.MinValue;
            }
            else
            {
                Lifetime = TimeSpan.FromMilliseconds(XmlHelpers.ParseIntToken(config.LifeTime));
            }
            Bounds = XnaHelpers.GetRectangleFromString(config.Bounds);
            BoundsBehavior = config.BoundsBehavior;
            // Appends to the existing Affectors list, so each call adds to any affectors already
            // present.
            foreach (AffectorConfigBase affectorConfig in config.Affectors)
            {
                Affectors.Add(affectorConfig.CreateAffectorFromConfig());
            }
        }

        public void LoadFromConfig(ParticleSystemConfig config)
        {
            // Builds a new emitter as Source before the shared settings load, replacing any
            // earlier source.
            ParticleEmitter emitter = new ParticleEmitter();
            emitter.LoadFromConfig(config.EmitterConfig);
            Source = emitter;
            LoadFromConfigBase(config);
        }
        public void LoadFromConfig(ParticleSystemConfig config, EventHandler<EventArgs> EmitterCallback)
        {
            ParticleEmitter emitter = new ParticleEmitter();
            // Same as above, but hands the callback to the emitter.
            emitter.LoadFromConfig(config.EmitterConfig, EmitterCallback);
            Source = emitter;
            LoadFromConfigBase(config);
        }
        #endregion
    }
}
