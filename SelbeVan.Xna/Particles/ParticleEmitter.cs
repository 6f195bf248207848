/*
 * Spawns particles over time from a set of sprite configs chosen by weight. ParticleEmitterConfig
 * reads an XML node into raw strings and resolved sprite resources. LoadFromConfig turns those
 * strings into typed emitter settings, and UpdateEmitter then accumulates game time and builds
 * each batch of particles. InitializeEmitter must supply the ContentManager and the number stream
 * before the first update, because every spawn loads sprite content and draws random values.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

using SelbeVan.Common;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SelbeVan.Xna.Particles
{
	public class ParticleEmitter : IParticleSource
	{

		#region class: ParticleEmitter Constructors/Init
		public ParticleEmitter()
		{
			SpriteWeights = new WeightsDictionary();
			m_ParticleConfigs = new List<Animatable2DConfig>();
		}

		public void InitializeEmitter(ContentManager contentMgr, INumStream randomizer)
		{
			ContentManager = contentMgr;
			Randomizer = randomizer;
		}
		#endregion

		#region properties: Emitter Properties
		public Vector2 PositionSpread
		{
			get;
			set;
		}

		public Vector2 VelocitySpread
		{
			get;
			set;
		}

		public TimeSpan CreationDelay
		{
			get;
			set;
		}

		public int NumParticlesPerEmit
		{
			get;
			set;
		}

		/// <summary>
		/// The maximum number of particles that this emitter will ever create (-1 for infinite).
		/// </summary>
		public int MaxParticlesToCreate
		{
			get;
			set;
		}

		/// <summary>
		/// The current total number of particles which are alive in this emitter.
		/// </summary>
		public int CurrentActiveParticles
		{
			get;
			private set;
		}

		/// <summary>
		/// The total number of particles created by this emitter so far.
		/// </summary>
		public int ParticlesCreated
		{
			get;
			private set;
		}

		/// <summary>
		/// Time carried between updates toward the next emission; after a spawn, only the remainder
		/// below CreationDelay is kept.
		/// </summary>
		protected TimeSpan TimeSinceLastCreation
		{
			get;
			set;
		}

		public Vector3 Position
		{
			get;
			set;
		}

		public Vector2 DefaultParticleVelocity
		{
			get;
			set;
		}

		//
		// Config Strings
		//
		public string ParticleLifeTime
		{
			get;
			set;
		}
		#endregion

		#region method: Particle Types
		public void ResetParticleConfigs()
		{
			m_ParticleConfigs = new List<Animatable2DConfig>();
			SpriteWeights = new WeightsDictionary();
		}

		//
		// Each Emitter type has a resource config. It will create Sprites
		// with the support of the resource manager.
		//
		List<Animatable2DConfig> m_ParticleConfigs;

		/// <summary>
		/// The assets to load and show.
		/// </summary>
		private AnimationConfig ParticleCreatedAnim;

		/// <summary>
		/// Weights are keyed "ParticleType1", "ParticleType2" and so on, using the count after
		/// adding. A fifth call throws ArgumentException, but only after its config and weight have
		/// already been added.
		/// </summary>
		public void AddParticleType(Animatable2DConfig particle, string weight)
		{
			m_ParticleConfigs.Add(particle);

			SpriteWeights.AddWeight(string.Format("ParticleType{0}", m_ParticleConfigs.Count.ToString()),
									weight);

			if (m_ParticleConfigs.Count > 4)
			{
				throw new ArgumentException("Something funny going on here.");
			}
		}

		public WeightsDictionary SpriteWeights
		{
			get;
			set;
		}

		#endregion

		#region method: Updating
		public IList<IParticle> UpdateEmitter(GameTime elapsedTime)
		{
			IList<IParticle> newParticles = null;
			// A MaxParticlesToCreate of -1 means no cap; otherwise nothing is spawned once the cap
			// is reached, and null is returned.
			if (MaxParticlesToCreate == -1 ||
				ParticlesCreated < MaxParticlesToCreate)
			{
				TimeSinceLastCreation += elapsedTime.ElapsedGameTime;

				if (TimeSinceLastCreation > CreationDelay)
				{
					// Determine how many spawns we should spit out on this update
					int numToSpawn = (int)TimeSinceLastCreation.TotalMilliseconds / Math.Max(1, (int)CreationDelay.TotalMilliseconds);
					numToSpawn *= NumParticlesPerEmit;
					if (MaxParticlesToCreate != -1)
						numToSpawn = Math.Min(numToSpawn, MaxParticlesToCreate - ParticlesCreated);

					// Reset the spawn time to current delay value.
					TimeSinceLastCreation = TimeSpan.FromMilliseconds(TimeSinceLastCreation.TotalMilliseconds % Math.Max(1, CreationDelay.TotalMilliseconds));

					newParticles = new List<IParticle>();

					// One type is chosen per update, so every particle in a batch shares the same
					// sprite config. The returned index addresses m_ParticleConfigs, so the
					// weights must be listed in the same order as the configs.
					var particleType = SpriteWeights.GetKeyIndexFromValue(Randomizer.NextDouble());

					// Generate the new particles!
					// This can be (and originally was) optimized by pre-caching
					// a huge list of particle types (using SpriteContentLoader)
					// and just returning IParticles by calling Particle.Clone()
					for (int i = 0; i < numToSpawn; ++i)
					{
						var particle = new Particle();

						// Setup the particle
						particle.Sprite = SpriteLoader.CreateSprite(m_ParticleConfigs[particleType]);
						particle.Sprite.LoadContent(ContentManager);

						// Each offset is spread × (r − 0.5) for a draw r, so a spread of 40 with r
						// = 0.75 shifts by +10. Z is never spread.
						float xPosSpread = GetNextRandomFloat(PositionSpread.X);
						float yPosSpread = GetNextRandomFloat(PositionSpread.Y);

						particle.Position = new Vector3(Position.X + xPosSpread, 
														Position.Y + yPosSpread, 
														Position.Z);

						// Get a randomized velocity based on our default velocity + spread
						float xVelSpread = GetNextRandomFloat(VelocitySpread.X);
						float yVelSpread = GetNextRandomFloat(VelocitySpread.Y);

						particle.Velocity = new Vector2(DefaultParticleVelocity.X + xVelSpread,
														DefaultParticleVelocity.Y + yVelSpread);
						

						// Fix 0 Length Vectors
						if(particle.Velocity.Length() == 0.0f)
						{
							particle.Velocity = new Vector2(0.01f, 0.0f);
						}

						Vector2 particleVelocityUnit = particle.Velocity;
						particleVelocityUnit.Normalize();

						// Acos of the dot with +X yields only 0 to π, so for negative Y the X is
						// mirrored and π is added, covering π to 2π. For (1, −1), the unit X
						// becomes −0.707, Acos gives 3π/4, and adding π gives 7π/4.
						if (particleVelocityUnit.Y < 0)
						{
							particleVelocityUnit.X = -particleVelocityUnit.X;
							particle.Angle = (float)Math.Acos(Vector2.Dot(particleVelocityUnit, new Vector2(1.0f, 0.0f)));
							particle.Angle += MathHelper.Pi;
						}
						else
						{
							particle.Angle = (float)Math.Acos(Vector2.Dot(particleVelocityUnit, new Vector2(1.0f, 0.0f)));
						}

						// Setup the lifetime
						if (ParticleLifeTime.Equals("-1"))
						{
							particle.Lifetime = TimeSpan.MinValue;
						}
						else
						{
							particle.Lifetime = TimeSpan.FromMilliseconds(XmlHelpers.ParseIntToken(this.ParticleLifeTime));
						}

						// Setup the particle opacity
						if (ParticleCreatedAnim != null)
						{
							particle.EnqueueAnimation(AnimationLoader.CreateIAnimation(ParticleCreatedAnim));
						}

						newParticles.Add(particle);

						ParticlesCreated++;
					}
				}
			}

			// Returns null, not an empty list, when nothing was spawned this update.
			return newParticles;			
		}
		#endregion

		#region properties
		public ContentManager ContentManager
		{
			get;
			set;
		}

		public INumStream Randomizer
		{
			get;
			set;
		}
		#endregion

		#region helpers
		private float GetNextRandomFloat(float scale)
		{
			return scale * (float)(Randomizer.NextDouble() - 0.5);
		}
		#endregion

		#region method: Loading
		/// <summary>
		/// The callback, if any, runs synchronously after all settings are loaded, with this
		/// emitter as sender.
		/// </summary>
		public void LoadFromConfig(ParticleEmitterConfig config, EventHandler<EventArgs> ParticleTypeCallback)
		{
			LoadFromConfig(config);

			// Assign delegate
			if (ParticleTypeCallback != null)
			{
				ParticleTypeCallback(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Replaces the settings from the config's strings. ParticleCreatedAnim is replaced only
		/// when the config names one, so an earlier animation survives an empty value. The config's
		/// particle list is copied into a new list.
		/// </summary>
		public void LoadFromConfig(ParticleEmitterConfig config)
		{
			Position = XnaHelpers.GetVector3FromString(config.Position);
			DefaultParticleVelocity = XnaHelpers.GetVector2FromString(config.DefaultParticleVelocity);
			CreationDelay = TimeSpan.FromMilliseconds(XmlHelpers.ParseIntToken(config.CreationDelay));
			NumParticlesPerEmit = XmlHelpers.ParseIntToken(config.NumParticlesPerEmit);
			MaxParticlesToCreate = XmlHelpers.ParseIntToken(config.MaxParticlesToCreate);

			PositionSpread = XnaHelpers.GetVector2FromString(config.PositionSpread);
			VelocitySpread = XnaHelpers.GetVector2FromString(config.VelocitySpread);

			ParticleLifeTime = config.ParticleLifeTime;
			if (!string.IsNullOrEmpty(config.ParticleCreatedAnim))
			{
				ParticleCreatedAnim = GameContext.Resources.GetResource<AnimationConfig>(config.ParticleCreatedAnim);
			}

			m_ParticleConfigs = new List<Animatable2DConfig>();
			foreach (var particleResource in config.ParticleConfigs)
			{
				m_ParticleConfigs.Add(particleResource);
			}

			SpriteWeights = config.SpriteWeights;
		}

		public void LoadFromXml(XElement node)
		{
			var config = new ParticleEmitterConfig();
			config.LoadFromXML(node);
			LoadFromConfig(config);
		}
		#endregion
	}

	/// <summary>
	/// This config is created at load time
	/// </summary>
	public class ParticleEmitterConfig
	{
		/// <summary>
		/// Defaults are creationDelay 100, numParticlesPerEmit 1, maxParticlesToCreate -1,
		/// particleLifeTimeMS 1000 and weight "*". Every ParticleType child must name an existing
		/// sprite resource, or ArgumentException is thrown. Weights here are keyed by sprite name,
		/// in child order.
		/// </summary>
		public void LoadFromXML(XElement node)
		{
			Position = XmlHelpers.GetStringAttribute(node, "position");
			DefaultParticleVelocity = XmlHelpers.GetStringAttribute(node, "velocity");
			CreationDelay = XmlHelpers.GetStringAttribute(node, "creationDelay", "100");
			NumParticlesPerEmit = XmlHelpers.GetStringAttribute(node, "numParticlesPerEmit", "1");
			MaxParticlesToCreate = XmlHelpers.GetStringAttribute(node, "maxParticlesToCreate", "-1");

			PositionSpread = XmlHelpers.GetStringAttribute(node, "positionSpread");
			VelocitySpread = XmlHelpers.GetStringAttribute(node, "velocitySpread");

			ParticleLifeTime = XmlHelpers.GetStringAttribute(node, "particleLifeTimeMS", "1000");
			ParticleCreatedAnim = XmlHelpers.GetStringAttribute(node, "particleCreatedAnim");

			var sprites = node.Elements("ParticleType");
			SpriteWeights = new WeightsDictionary();
			ParticleConfigs = new Animatable2DConfig[sprites.Count()];
			for (int i = 0; i < sprites.Count(); ++i)
			{
				var sprite = XmlHelpers.GetRequiredStringAttribute(sprites.ElementAt(i), "sprite");
				var probability = XmlHelpers.GetStringAttribute(sprites.ElementAt(i), "weight", "*");

				SpriteWeights.AddWeight(sprite, probability);

				ParticleConfigs[i] = GameContext.Resources.GetResource<Animatable2DConfig>(sprite);

				if (ParticleConfigs[i] == null)
				{
					throw new ArgumentException(string.Format("Tried to use a sprite resource that doesn't exist: {0}", sprite));
				}
			}
		}

		/// <summary>
		/// Raw attribute text, converted only when an emitter loads this config.
		/// </summary>
		public string Position;

		public string DefaultParticleVelocity;

		public string CreationDelay;

		public string NumParticlesPerEmit;

		public string MaxParticlesToCreate;

		public string PositionSpread;

		public string VelocitySpread;

		public string ParticleLifeTime;

		public string ParticleCreatedAnim;

		public Animatable2DConfig[] ParticleConfigs;

		public WeightsDictionary SpriteWeights;
	}
}
