/*
 * Abstract base for level backdrops built from a list of LevelBackgroundSection objects, which
 * subclasses add to and fill in LoadBackgroud. InitializeLevelBackground must be called first,
 * since it supplies the device, sprite batch, content manager and randomizer that the loaders and
 * Draw use. Each LoadBackgroundSet overload builds a BackgroundSet from resource IDs: a required
 * background sprite, an optional foreground sprite and a particle system. The sets are placed
 * either by alignment across a 1920-wide layout or at an explicit position. Update and Draw fan
 * out to every section through virtual loops, and Draw renders in three passes.
 */
namespace PelrabexXna
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Pelrabex;
    using SelbeVan.Common;
    using SelbeVan.Xna;
    using SelbeVan.Xna.Particles;

    public abstract class LevelBackground
    {
        public LevelBackground()
        {
            m_BackgroundSections = new List<LevelBackgroundSection>();
        }

        /// <summary>
        /// Sections are visited in insertion order, which is also their draw order within each
        /// pass.
        /// </summary>
        protected List<LevelBackgroundSection> m_BackgroundSections;
        protected ContentManager m_ContentMgr;
        protected GraphicsDevice m_GraphicsDevice;
        protected SpriteBatch m_Batch;
        protected INumStream m_Rand;

        public float Top { get; set; }

        public void InitializeLevelBackground(IGameEngine engine, ContentManager contentMgr, GraphicsDevice device, float top)
        {
            m_Batch = new SpriteBatch(device);
            m_GraphicsDevice = device;
            m_ContentMgr = contentMgr;
            m_Rand = engine.Rand;
            Top = top;
        }

        /// <summary>
        /// Subclasses call this before assigning new sets to the sections, as
        /// TwoPlayerGameLevelBackground does at the start of its load.
        /// </summary>
        protected virtual void FadeDownBackgroundSections()
        {
            for (int i = 0; i < m_BackgroundSections.Count; i++)
            {
                m_BackgroundSections[i].FadeOldBackground();
            }
        }

        protected virtual void UpdateBackgroundSections(GameTime gameTime)
        {
            for (int i = 0; i < m_BackgroundSections.Count; i++)
            {
                m_BackgroundSections[i].Update(gameTime);
            }
        }

        protected virtual void DrawBackgroundSectionImages(SpriteBatch batch)
        {
            for (int i = 0; i < m_BackgroundSections.Count; i++)
            {
                m_BackgroundSections[i].DrawBackgroundImages(batch);
            }
        }

        protected virtual void DrawForegroundSectionImages(SpriteBatch batch)
        {
            for (int i = 0; i < m_BackgroundSections.Count; i++)
            {
                m_BackgroundSections[i].DrawForegroundImages(batch);
            }
        }

        protected virtual void DrawBackgroundSectionParticles(SpriteBatch batch)
        {
            for (int i = 0; i < m_BackgroundSections.Count; i++)
            {
                m_BackgroundSections[i].DrawBackgroundParticles(batch);
            }
        }

        /// <summary>
        /// Empty by default. Subclasses override it to load sets from the config and hand them to
        /// their sections.
        /// </summary>
        public virtual void LoadBackgroud(RenderingInfoConfig config)
        {
            
        }

        private BackgroundSet LoadBackgroundSetCore(string backgroundID, string foregroundID, string particlesID)
        {
            BackgroundSet set = new BackgroundSet();
            // The background resource is fetched without a ContainsResource check, so it must
            // exist. The foreground below is optional.
            set.Background = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>(backgroundID));
            set.Background.LoadContent(m_ContentMgr);
            // The foreground stays null when its ID is not among the resources, and callers check
            // for null before positioning it.
            TryLoadBackground(foregroundID, ref set.Foreground);
            return set;
        }

        protected BackgroundSet LoadBackgroundSet(string backgroundID, string foregroundID, string particlesID, Alignment horzAlign, Vector2 offset)
        {
            BackgroundSet set = LoadBackgroundSetCore(backgroundID, foregroundID, particlesID);
            // Scaled widths are used so that alignment follows the drawn size of each sprite.
            float backSpriteWidth = set.Background.ScaledWidth;
            float foreSpriteWidth = 0;
            if (set.Foreground != null)
            {
                foreSpriteWidth = set.Foreground.ScaledWidth;
            }

            switch (horzAlign)
            {
                // Traced for a 1200-wide background: Center gives x = 960 - 600 = 360, Right gives
                // x = 1920 - 1200 = 720, and Left uses the offset alone. The offset is then added
                // to each result.
                case Alignment.Center:
                    set.Background.Position = new Vector2(960 - backSpriteWidth / 2, 0) + offset;
                    if (set.Foreground != null)
                    {
                        set.Foreground.Position = new Vector2(960 - foreSpriteWidth / 2, 0) + offset;
                    }
                    break;
                case Alignment.Right:
                    set.Background.Position = new Vector2(1920 - backSpriteWidth, 0) + offset;
                    if (set.Foreground != null)
                    {
                        set.Foreground.Position = new Vector2(1920 - foreSpriteWidth, 0) + offset;
                    }
                    break;
                case Alignment.Left:
                // Any Alignment value not listed above falls back to left alignment.
                default:
                    set.Background.Position = offset;
                    if (set.Foreground != null)
                    {
                        set.Foreground.Position = offset;
                    }
                    break;
            }

            // Particles are set up after positioning because the emitter position and bounds are
            // derived from the background's final position.
            SetupParticlesDuringLoad(set, particlesID);

            return set;
        }

        private void SetupParticlesDuringLoad(BackgroundSet backgroundSet, string particlesID)
        {
            Vector2 backgroundPosition = backgroundSet.Background.Position;
            int backWidth = (int)backgroundSet.Background.ScaledWidth;
            int backHeight = (int)backgroundSet.Background.ScaledHeight;

            backgroundSet.BackgroundSystem = new ParticleSystem();
            backgroundSet.BackgroundSystem.LoadFromConfig(GameContext.Resources.GetResource<ParticleSystemConfig>(particlesID));
            backgroundSet.BackgroundSystem.Source.InitializeEmitter(m_ContentMgr, m_Rand);
            Vector3 emitterPos = backgroundSet.BackgroundSystem.Source.Position;
            // The configured emitter position is shifted by the background's top-centre. For a
            // background at (360, 100) that is 1200 wide, a configured (0, 0, 0) becomes (960,
            // 100, 0).
            backgroundSet.BackgroundSystem.Source.Position = emitterPos + new Vector3(backgroundPosition.X + (backWidth / 2), backgroundPosition.Y, 0);
            int boundsX = (int)backgroundPosition.X;
            int boundsY = (int)backgroundPosition.Y;

            // Traced for a background at (360, 100) measuring 1200 by 600: the bounds are (296,
            // 36, 1264, 664), which puts the right edge at 1560 and the bottom edge at 700.
            backgroundSet.BackgroundSystem.Bounds = new Rectangle(boundsX - 64, boundsY - 64, backWidth + 64, backHeight + 64);
        }

        /// <summary>
        /// Explicit-placement variant: both sprites go to the same position with no alignment
        /// arithmetic, then the particles are set up from it.
        /// </summary>
        protected BackgroundSet LoadBackgroundSet(string backgroundID, string foregroundID, string particlesID, Vector2 position)
        {
            BackgroundSet set = LoadBackgroundSetCore(backgroundID, foregroundID, particlesID);
            set.Background.Position = position;
            if (set.Foreground != null)
            {
                set.Foreground.Position = position;
            }

            SetupParticlesDuringLoad(set, particlesID);

            return set;
        }

        /// <summary>
        /// When the ID is missing, the sprite is left untouched, so a new set's foreground remains
        /// null. Passing by ref lets the loader write straight into the set's field.
        /// </summary>
        protected void TryLoadBackground(string id, ref ISprite sprite)
        {
            if (GameContext.Resources.ContainsResource(id) == true)
            {
                sprite = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>(id));
                sprite.LoadContent(m_ContentMgr);
            }
        }
        


        public void Update(GameTime gameTime)
        {
            UpdateBackgroundSections(gameTime);
        }

        /// <summary>
        /// Three Begin/End passes share one matrix. Background images are drawn with linear-wrap
        /// sampling, particles are drawn additively in immediate mode, and foreground images are
        /// drawn last, so foregrounds cover particles and particles cover backgrounds.
        /// </summary>
        public void Draw(Matrix matrix)
        {
            m_Batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, matrix);
            DrawBackgroundSectionImages(m_Batch);
            m_Batch.End();

            m_Batch.Begin(SpriteSortMode.Immediate, BlendState.Additive, null, null, null, null, matrix);
            DrawBackgroundSectionParticles(m_Batch);
            m_Batch.End();

            m_Batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, matrix);
            DrawForegroundSectionImages(m_Batch);
            m_Batch.End();
        }

    }
}
