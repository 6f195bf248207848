/*
 * Pushes particles away from the affector's position by adding to each particle's velocity. The
 * push weakens with distance.
 */
using Microsoft.Xna.Framework;

namespace SelbeVan.Xna.Particles
{
    public class ParticleRepeller : ParticleAffectorBase
    {
        public Vector2 Area
        {
            get;
            private set;
        }

        protected override void OnAffectParticle(IParticle particle)
        {
            Vector3 dist;
            Vector3 particlePos = particle.Position;
            Vector3.Subtract(ref particlePos, ref m_Position, out dist);
            float distSq = Vector3.DistanceSquared(particlePos, m_Position);
            // Dividing the offset by its squared length over 25 gives 25 / distance in the outward
            // direction. A particle 5 units away gains 5; one 10 units away gains 2.5.
            dist = Vector3.Divide(dist, (distSq / 25.0f));

            particle.Velocity += new Vector2(dist.X, dist.Y);
        }

        public override void LoadFromXml(System.Xml.Linq.XElement node)
        {
            Area = XnaHelpers.GetVector2Attribute(node, "area", Vector2.One);

            // Allows base class to read in XML.
            base.LoadFromXml(node);
        }
    }
}
