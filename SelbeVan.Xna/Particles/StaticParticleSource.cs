using System.Collections.Generic;

using SelbeVan.Common;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace SelbeVan.Xna.Particles
{
	public class StaticParticleSource : IParticleSource
	{	
		public StaticParticleSource(IList<IParticle> particles)
		{
			HasAddedParticles = false;
			Particles = particles;
		}

		/// <summary>
		/// Nothing to set up, because the particles come in through the constructor.
		/// </summary>
		public void InitializeEmitter(ContentManager manager, INumStream randomizer)
		{

		}

		/// <summary>
		/// Hands out the whole list on the first update only. Every later call returns null, so
		/// callers must handle null.
		/// </summary>
		public IList<IParticle> UpdateEmitter(GameTime elapsedTime)
		{
			if (!HasAddedParticles)
			{
				HasAddedParticles = true;
				return Particles;
			}

			return null;
		}

		#region properties
		/// <summary>
		/// The particles that make up this source.
		/// All particles are returned from this emitter on first update
		/// </summary>
		public IList<IParticle> Particles
		{
			get;
			set;
		}

		/// <summary>
		/// Returns true after we've returned a list of particles
		/// </summary>
		public bool HasAddedParticles
		{
			get;
			private set;
		}

		/// <summary>
		/// Position of the emitter
		/// </summary>
		public Vector3 Position
		{
			get;
			set;
		}
		#endregion
	}
}
