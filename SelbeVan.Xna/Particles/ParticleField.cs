/*
 * Affector that adds a fixed FieldVelocity to each particle it affects, read from the required
 * fieldVelocity attribute before base loading.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Xml.Linq;
using SelbeVan.Common;

namespace SelbeVan.Xna.Particles
{
	public class ParticleField : ParticleAffectorBase
	{
		public Vector2 FieldVelocity
		{
			get;
			set;
		}
		
		protected override void OnAffectParticle(IParticle particle)
		{
			// Adds rather than sets, so the push accumulates on every active call.
			particle.Velocity += FieldVelocity;
		}

		public override void LoadFromXml(XElement node)
		{
			FieldVelocity = XnaHelpers.GetRequiredVector2Attribute(node, "fieldVelocity");
			
			base.LoadFromXml(node);
		}
	}
}
