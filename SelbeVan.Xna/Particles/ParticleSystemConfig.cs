/*
 * Reads a particle system's settings from XML into plain fields for ParticleSystem.LoadFromConfig.
 * These are exactly one Emitter child, a lifetime, bounds, a bounds behaviour and any affector
 * configurations. Lifetime and bounds stay as strings and are parsed later by ParticleSystem.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SelbeVan.Common;

namespace SelbeVan.Xna.Particles
{
    public class ParticleSystemConfig
    {
        public ParticleEmitterConfig EmitterConfig;
        public string LifeTime;
        public string Bounds;
        public ParticleBoundsBehavior BoundsBehavior;

        public List<AffectorConfigBase> Affectors;

        public void LoadFromXML(XElement node)
        {
            IEnumerable<XElement> emitterNodes = node.Elements("Emitter");
            // Single throws unless there is exactly one Emitter element.
            XElement emitterNode = emitterNodes.Single();

            EmitterConfig = new ParticleEmitterConfig();
            EmitterConfig.LoadFromXML(emitterNode);

            // Defaults to 1000 ms. ParticleSystem treats "-1" as never expiring.
            LifeTime = XmlHelpers.GetStringAttribute(node, "lifeTimeMS", "1000");

            Bounds = XmlHelpers.GetStringAttribute(node, "bounds", "0, 0, 400, 400");

            string bb = XmlHelpers.GetStringAttribute(node, "boundsBehavior", ParticleBoundsBehavior.DestroyParticle.ToString());
            // Parsing is case-sensitive and throws on a name that is not a ParticleBoundsBehavior
            // value.
            BoundsBehavior = (ParticleBoundsBehavior)System.Enum.Parse(typeof(ParticleBoundsBehavior), bb, false);

            //first, lets iterate all of the sub-nodes for all particle Affectors!
            Affectors = new List<AffectorConfigBase>();
            
            //sub nodes for Affectors are treated as individual instances of a particle affector config.
            //i.e. if there are 8 nodes inside of this tag, there will be 8 Affectors instanced with this 
            //particle system via ParticleSystem.LoadFromConfig
            XElement AffectorNodes = node.Element("Affectors");

            if (AffectorNodes != null)
            {
                AffectorConfigBase affConfig;
                // Descendants visits nested elements at every depth, not just direct children, so
                // any nested element with a known name also yields a config.
                foreach (XElement n in AffectorNodes.Descendants())
                {
                    affConfig = CreateAffector(n);

                    if (affConfig != null)
                    {
                        Affectors.Add(affConfig);
                    }
                }
            }
        }

        AffectorConfigBase CreateAffector(XElement node)
        {
            if (node.Name.LocalName.Equals("SinePath"))
            {
                return new ParticleSinePathAffectorConfig(node);
            }
            else if(node.Name.LocalName.Equals("Attractor"))
            {
                // Throwing here aborts the whole LoadFromXML, while an unrecognised name returns
                // null and is skipped.
                throw new System.ArgumentException("Haven't created an affcetor config base yet.");
            }
            else if(node.Name.LocalName.Equals("Repeller"))
            {
                throw new System.ArgumentException("Haven't created an affcetor config base yet.");
            }
            else if(node.Name.LocalName.Equals("Field"))
            {
                throw new System.ArgumentException("Haven't created an affcetor config base yet.");
            }
            else
            {
                //unknown particle affector name
                return null;
            }
        }
    }
}
