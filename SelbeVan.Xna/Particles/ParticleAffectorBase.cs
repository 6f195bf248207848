using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Xml.Linq;
using SelbeVan.Common;

namespace SelbeVan.Xna.Particles
{
	/// <summary>
	/// Base abstract class to model a world-space entity - like gravity, an outside force, 
	/// electromagnetic field etc. that can influence the state of a Particle
	/// </summary>
	public abstract class ParticleAffectorBase : IParticleAffector, IParticle
	{
#region Members

		protected Vector3 m_Position;

		public event EventHandler<EventArgs> ParticleDoneDestroying;
	
#endregion

#region Construction

		public ParticleAffectorBase()
		{
			// The default display name is the runtime type's full name, until LoadFromConfig
			// replaces it.
			DisplayName = this.GetType().ToString();
		}

#endregion

#region IParticleAffector interface

		public Vector3 Position
		{
			get
			{
				return m_Position;
			}
			set
			{
				m_Position = value;
			}
		}

		public Vector2 Velocity
		{
			get;
			set;
		}
		
		public float Angle
		{
			get;
			set;
		}
		
		public TimeSpan Lifetime
		{
			get;
			set;
		}

		public TimeSpan CurrentTimeAlive
		{
			get;
			set;
		}
		
		public bool IsActive
		{
			get;
			set;
		}
		
		public string DisplayName
		{
			get;
			set;
		}
		
		/// <summary>
		/// Applies the effects of this influencing affector to the particle
		/// </summary>
		/// <param name="particle"></param>
		public void AffectParticle(IParticle particle)
		{
			// IsActive starts false, so an affector does nothing until LoadFromConfig runs or a
			// caller activates it.
			if (IsActive)
			    OnAffectParticle(particle);
		}

		/// <summary>
		/// Virtual method called when the particle to affect changes
		/// </summary>
		/// <param name="particle"></param>
		public virtual void NewParticleToAffect(IParticle particle)
		{
		}

		/// <summary>
		/// Override to implement how the derived offector actually affects a particle
		/// </summary>
		/// <param name="particle"></param>
		protected abstract void OnAffectParticle(IParticle particle);

		/// <summary>
		/// Update and both Render overloads do nothing, so an affector's own Velocity and Angle
		/// never move it and it is never drawn.
		/// </summary>
		public void Update(GameTime elapsedTime)
		{
		}

		public void Render(SpriteBatch batch)
		{
		}

		public void Render(SpriteBatch batch, byte opacity)
		{
		}

		public virtual void LoadFromXml(XElement node)
		{
			AffectorConfigBase config = new AffectorConfigBase(node);
			LoadFromConfig(config);
		}
		
		/// <summary>
		/// Loading always activates the affector. Lifetime is read as a millisecond count.
		/// </summary>
		public virtual void LoadFromConfig(AffectorConfigBase config)
		{
			IsActive	= true;
			Position	= XnaHelpers.GetVector3FromString(config.Position);
			Lifetime	= TimeSpan.FromMilliseconds(XmlHelpers.ParseIntToken(config.Lifetime));
			DisplayName	= config.DisplayName;
		}
		
		public void DestroyParticle()
		{
			// The sender is this affector.
			if (ParticleDoneDestroying != null)
			    ParticleDoneDestroying(this, EventArgs.Empty);
		}
		
		public void EnqueueAnimation(IAnimation anim)
		{
			
		}

#endregion

	}
}
