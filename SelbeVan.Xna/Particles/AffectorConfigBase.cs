using System.Xml.Linq;

using SelbeVan.Common;

namespace SelbeVan.Xna.Particles
{
	/// <summary>
	/// basic data structure for affector properties
	/// right now particle affectors do not support animations
	/// </summary>
	public class AffectorConfigBase
	{
		public string Position;
		public string Lifetime;
		public string DisplayName;

		public AffectorConfigBase(XElement node)
		{
			Position = XmlHelpers.GetStringAttribute(node, "position", "0, 0, 0");
			// Some sort of default lifetime
			Lifetime = XmlHelpers.GetStringAttribute(node, "lifeTimeMS", "-1");
			DisplayName = XmlHelpers.GetStringAttribute(node, "displayName");
		}

		/// <summary>
		/// Subclasses override this to build their own affector. The base class builds none and
		/// returns null.
		/// </summary>
		public virtual ParticleAffectorBase CreateAffectorFromConfig()
		{
			return null;
		}
	}
}
