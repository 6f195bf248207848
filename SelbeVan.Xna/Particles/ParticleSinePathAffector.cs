/*
 * Makes particles sway sideways along their path. Each update moves a particle perpendicular to
 * its velocity by a sine of its age, read from a precomputed table, scaled by a per-particle
 * amplitude that Dampening shrinks. The config class keeps the XML attributes as strings and
 * parses them when the affector is built.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml.Linq;
using SelbeVan.Common;

namespace SelbeVan.Xna.Particles
{
    public class ParticleSinePathAffector : ParticleAffectorBase
    {
        public ParticleSinePathAffector()
            : base()
        {
            PeriodMS = 2048;
            Dampening = 1;
        }

        private static float[] s_SinTable;
        private Random m_Rand;
        // Each particle's own amplitude, from Amplitude at its start, dampened over its life.
        private Dictionary<IParticle, float> m_Amplitudes = new Dictionary<IParticle, float>();

        static ParticleSinePathAffector()
        {
            int numSteps = 1024;
            s_SinTable = new float[numSteps];

            for (int index = 0; index < numSteps; ++index)
            {
                // The table holds one full cycle: entry i is sin(2πi/1024), so entry 256 is 1 and
                // entry 512 is 0.
                s_SinTable[index] = (float)Math.Sin(((double)index / (double)numSteps) * Math.PI * 2);
            }
        }

        public int PeriodMS
        {
            get;
            set;
        }

        public float Amplitude
        {
            get;
            set;
        }

        private float m_Dampening;
        public float Dampening
        {
            get { return m_Dampening; }
            set 
            {
                // Zero maps to 1 because OnAffectParticle divides the amplitude by this value.
                if (value == 0)
                {
                    m_Dampening = 1;
                    return;
                }
                m_Dampening = value;
            }
        }

        public float Clamp
        {
            get;
            set;
        }

        protected override void OnAffectParticle(IParticle particle)
        {
            // With PeriodMS 2048 and 3072 ms alive, tMod is 1024 and index is 512, the half-cycle
            // point.
            float tMod = ((int)particle.CurrentTimeAlive.TotalMilliseconds % PeriodMS);
            int index = (int)(tMod / (float)PeriodMS * 1024.0);
            float amplitude;
            // A particle that was never registered through NewParticleToAffect gets an amplitude
            // of 0 and is not moved.
            m_Amplitudes.TryGetValue(particle, out amplitude);
            float y = amplitude * s_SinTable[index];

            // The offset is limited to ±Clamp, so a Clamp of 0 keeps every particle on its
            // unmodified path.
            if (y > Clamp)
            {
                y = Clamp;
            }
            else if (y < -Clamp)
            {
                y = -Clamp;
            }
            
            // This is the velocity rotated 90 degrees, which gives the sideways direction.
            Vector2 dir = new Vector2(-particle.Velocity.Y, particle.Velocity.X);
            dir.Normalize();

            Vector2 modifyPos = y * dir;
            particle.Position = new Vector3(particle.Position.X + modifyPos.X, particle.Position.Y + modifyPos.Y, particle.Position.Z);

            if (amplitude > 0.0001f)
            {
                // A Dampening of 2 halves the amplitude on every update until it drops to 0.0001
                // or below; after that it stays fixed.
                m_Amplitudes[particle] = amplitude / Dampening;
            }
        }

        public override void NewParticleToAffect(IParticle particle)
        {
            if (m_Rand == null)
            {
                m_Rand = new Random();
            }

            // A random age offset below PeriodMS gives each particle its own phase. The entry is
            // removed when the particle finishes destroying.
            particle.CurrentTimeAlive += TimeSpan.FromMilliseconds((double)m_Rand.Next(PeriodMS));
            m_Amplitudes[particle] = Amplitude;
            particle.ParticleDoneDestroying += (s, e) => m_Amplitudes.Remove(particle);
        }

        public override void LoadFromXml(System.Xml.Linq.XElement node)
        {
        }

        public override void LoadFromConfig(AffectorConfigBase config)
        {
        }
    }

    public class ParticleSinePathAffectorConfig : AffectorConfigBase
    {
        public string Amplitude;
        public string PeriodMS;
        public string Clamp;
        public string Dampening;

        public ParticleSinePathAffectorConfig(System.Xml.Linq.XElement node)
            : base(node)
        {
            // Missing attributes fall back to these default strings, which are parsed in
            // CreateAffectorFromConfig.
            PeriodMS = XmlHelpers.GetStringAttribute(node, "periodMS", "2048");
            Amplitude = XmlHelpers.GetStringAttribute(node, "amplitude", "0, 0");
            Clamp = XmlHelpers.GetStringAttribute(node, "clamp", "0, 0");
            Dampening = XmlHelpers.GetStringAttribute(node, "dampening", "1");
        }

        public override ParticleAffectorBase CreateAffectorFromConfig()
        {
            return new ParticleSinePathAffector()
            {
                IsActive = true,
                PeriodMS = XmlHelpers.ParseIntToken(PeriodMS),
                Amplitude = XmlHelpers.ParseFloatToken(Amplitude),
                Clamp = XmlHelpers.ParseFloatToken(Clamp),
                Dampening = XmlHelpers.ParseFloatToken(Dampening)
            };
        }
    }
}
