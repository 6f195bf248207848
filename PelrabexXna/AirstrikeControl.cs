/*
 * Presents an airstrike power-up on screen: a plane sprite flies over while the power-up reports
 * each bombed board location. The constructor subscribes to the power-up's bombed event. Each
 * bombing then builds an explosion particle system, hands it out through
 * DisplayExplosionParticles, and raises PowerUpDoneDisplaying once no strike locations remain.
 * LoadContent should run before the first bombing, because explosions use the content manager and
 * randomizer it stores, and it also starts the fly-over animation. Update advances the power-up
 * every frame, but the plane is only updated and drawn until its animation finishes.
 */
namespace PelrabexXna
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Pelrabex;
    using SelbeVan.Common;
    using SelbeVan.Xna;
    using SelbeVan.Xna.Particles;

    public class AirstrikeControl : IPowerUpControl
    {
        public AirstrikeControl(AirstrikePowerUp airstrike)
        {
            AirStrike = airstrike;
            // Subscribing in the constructor rather than in LoadContent means bombings reported at
            // any time after construction reach this control.
            airstrike.AirstrikeLocationBombed += OnAirstrikeLocationBombed;
        }

        private ContentManager m_ContentManager;

        public IPowerUp PowerUp
        {
            get
            {
                return AirStrike;
            }
        }

        public AirstrikePowerUp AirStrike { get; private set; }

        private ISprite PlaneSprite { get; set; }

        public event EventHandler<EventArgs> PowerUpDoneDisplaying;
        
        public event EventHandler<AddParticleSystemEventArgs> DisplayExplosionParticles;

        INumStream m_Randomizer;
        /// <summary>
        /// True from LoadContent until the fly-over animation finishes. Update and DrawControl
        /// check it, so the plane stops updating and drawing once it has crossed.
        /// </summary>
        bool m_PlaneFlying;

        public void LoadContent(ContentManager mgr, INumStream randomizer)
        {
            m_ContentManager = mgr;
            m_Randomizer = randomizer;
            PlaneSprite = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("AirstrikePlane"));
            PlaneSprite.LoadContent(m_ContentManager);

            IAnimation anim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("PlaneFlyOverAnim"));
            anim.AnimationFinished += OnFlyOverAnimationFinished;
            PlaneSprite.EnqueueAnimation(anim);
            m_PlaneFlying = true;
            PelrabexGame.Audio.PlaySound("PlaneFlyOver");
        }

        void OnFlyOverAnimationFinished(object sender, EventArgs e)
        {
            m_PlaneFlying = false;
        }

        void OnAirstrikeLocationBombed(object sender, BoardLocationEventArgs e)
        {
            CreateAirstrikeExplosion(e.BoardLocation, m_Randomizer);

            // A count of zero here means this bombing was the last one. Its explosion is created
            // first, and only then is completion signalled.
            if (AirStrike.StrikeLocations.Count == 0)
            {
                if (PowerUpDoneDisplaying != null)
                {
                    PowerUpDoneDisplaying(this, EventArgs.Empty);
                }
            }
        }

        private void CreateAirstrikeExplosion(BoardLocation location, INumStream randomizer)
        {
            ParticleSystem system = new ParticleSystem();
            system.LoadFromConfig(GameContext.Resources.GetResource<ParticleSystemConfig>("AirstrikeExplosion"));
            system.Source.InitializeEmitter(m_ContentManager, randomizer);
            // The sound plays only when a listener exists. With no subscriber the particle system
            // is built but not handed out, and no sound plays.
            if (DisplayExplosionParticles != null)
            {
                PelrabexGame.Audio.PlaySound("BombExplode");
                DisplayExplosionParticles(this, new AddGameBoardParticleSystemEventArgs(system, location));
            }
        }
        
        public void Update(GameTime gameTime)
        {
            // The power-up is advanced on every frame, whether or not the plane is still flying.
            AirStrike.Update(gameTime.ElapsedGameTime);

            if (m_PlaneFlying == true)
            {
                PlaneSprite.UpdateSprite(gameTime);
            }
        }

        public void DrawControl(SpriteBatch batch)
        {
            if (m_PlaneFlying == true)
            {
                PlaneSprite.DrawSpriteDuringSpriteBatch(batch);
            }
        }

    }
}
