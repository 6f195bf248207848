using System.Xml.Linq;

using Microsoft.Xna.Framework;

using SelbeVan.Common;

namespace SelbeVan.Xna.Particles
{
	public class ParticleAttractor : ParticleAffectorBase
	{
		protected override void OnAffectParticle(IParticle particle)
		{
			// Get the vector for the change
			Vector3 accel;
			var pos = particle.Position;
			Vector3.Subtract(ref m_Position, ref pos, out accel);

			// Normalize the vector
			float distance = Vector3.DistanceSquared(pos, m_Position);

			// Scales by the squared distance over 25. At distance 10 (squared 100), the offset
			// vector is divided by 4.
			accel = Vector3.Divide(accel, distance / 25.0f);

			// Update the velocity in the vector direction.
			particle.Velocity += new Vector2(accel.X, accel.Y);
		}

		public override void LoadFromXml(XElement node)
		{
			Area = XnaHelpers.GetVector2Attribute(node, "area", Vector2.One);
			// Area is read before the base fields.
			base.LoadFromXml(node);
		}

		public Vector2 Area
		{
			get;
			private set;
		}
	}
}
