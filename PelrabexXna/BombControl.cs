/*
 * Shows a placed bomb as a sprite for three seconds of game time. It then triggers the bomb's
 * effect and draws an explosion particle system in its place. LoadContent must run before Update,
 * DrawControl or the Position setter, because it creates the sprite and the particle system those
 * members use. The owner receives the explosion particles through DisplayExplosionParticles. It is
 * told the bomb is finished through PowerUpDoneDisplaying once that particle system dies, or
 * immediately if no one takes the particles.
 */
using System;
using Pelrabex;
using SelbeVan.Xna;
using Microsoft.Xna.Framework.Content;
using SelbeVan.Common;
using Microsoft.Xna.Framework;
using SelbeVan.Xna.Particles;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace PelrabexXna
{
    public class BombControl : IPowerUpControl
    {
        /// <summary>
        /// Shifts drawing so the sprite is centred on Position: half the scaled width and height,
        /// negated. For example, a 64x32 sprite gives (-32, -16).
        /// </summary>
        Vector2 m_Offset;
        Cue m_HissSound;

        ParticleSystem m_Explosion;

        /// <summary>
        /// Nothing here sets this back to false once it is true. After that, Update stops counting
        /// and DrawControl draws particles instead of the sprite.
        /// </summary>
        bool m_Exploding;

        TimeSpan m_TimeOnScreen;

        public BombControl(BombPowerUp bomb)
        {
            Bomb = bomb;
        }

        public void LoadContent(ContentManager mgr, INumStream randomizer)
        {
            BombSprite = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("BombItem"));
            BombSprite.LoadContent(mgr);
            m_Offset = new Vector2(-BombSprite.ScaledWidth / 2.0f, -BombSprite.ScaledHeight / 2.0f);

            m_Explosion = new ParticleSystem();
            m_Explosion.LoadFromConfig(GameContext.Resources.GetResource<ParticleSystemConfig>("BombExplosion"));
            m_Explosion.Source.InitializeEmitter(mgr, randomizer);
            // Relays the explosion's end as PowerUpDoneDisplaying.
            m_Explosion.ParticleSystemDead += OnParticleSystemDead;

            // The hiss cue is kept so Update can stop it at detonation; Update checks it for null
            // first.
            m_HissSound = PelrabexGame.Audio.PlaySound("BombHiss");
        }

        void OnParticleSystemDead(object sender, EventArgs e)
        {
            if (PowerUpDoneDisplaying != null)
            {
                PowerUpDoneDisplaying(this, EventArgs.Empty);
            }
        }

        public void Update(GameTime gameTime)
        {
            if (!m_Exploding)
            {
                BombSprite.UpdateSprite(gameTime);
                m_TimeOnScreen += gameTime.ElapsedGameTime;

                // The comparison is strictly greater than three seconds, so the bomb fires on the
                // first frame whose total passes 3.0 s. Setting m_Exploding right after keeps
                // PerformPowerUp to a single call.
                if (m_TimeOnScreen > TimeSpan.FromSeconds(3.0))
                {
                    Bomb.PerformPowerUp();

                    m_Exploding = true;

                    if (m_HissSound != null)
                    {
                        m_HissSound.Stop(AudioStopOptions.AsAuthored);
                    }

                    if (DisplayExplosionParticles != null)
                    {
                        DisplayExplosionParticles(this, new AddParticleSystemEventArgs(m_Explosion));
                        PelrabexGame.Audio.PlaySound("BombExplode");
                    }
                    else
                    {
                        // No listener takes the particles, so done is raised at once instead of
                        // waiting for ParticleSystemDead.
                        OnParticleSystemDead(this, EventArgs.Empty);
                    }
                }
            }
        }

        public void DrawControl( SpriteBatch batch )
        {
            if (!m_Exploding)
            {
                BombSprite.DrawSpriteDuringSpriteBatch(batch, m_Offset);
            }
            else
            {
                m_Explosion.DrawParticles(batch);
            }
        }

        public IPowerUp PowerUp { get { return Bomb; } }

        public BombPowerUp Bomb { get; private set; }

        ISprite BombSprite { get; set; }

        /// <summary>
        /// This property is write-only. It moves the sprite and the explosion emitter together, and
        /// the emitter gets z = 0.
        /// </summary>
        public Vector2 Position
        {
            set
            {
                BombSprite.Position = value;
                m_Explosion.Source.Position = new Vector3(value, 0);
            }
        }

        public event EventHandler<AddParticleSystemEventArgs> DisplayExplosionParticles;
        public event EventHandler<EventArgs> PowerUpDoneDisplaying;
    }
}
