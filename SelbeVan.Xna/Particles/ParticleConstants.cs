/*
 * Collects, as string constants, the element and attribute names used in particle-system XML,
 * grouped by the section they belong to: the system root, emitters, affectors and particle types.
 * Trailing notes give the value type each attribute is meant to hold.
 */
using System;

namespace SelbeVan.Xna.Particles
{
    /// <summary>
    /// All members are const, so their values are copied into calling code at compile time;
    /// changing one needs callers in other assemblies rebuilt.
    /// </summary>
    public class ParticleConstants
    {
        #region ParticleSystem XML Constants

        public const string ParticleSystemElem = "ParticleSystem";

        /// <summary>
        /// Also used by emitter settings, as the later notes say, so one name serves both sections.
        /// </summary>
        public const string SourceAttr = "source";
        public const string LifeTimeAttr = "lifeTimeMS";

        #endregion

        #region Emitter XML Constants

        public const string EmitterElem = "Emitter";

        //AffectorsElem already defined
        //SourceAttr already defined

        public const string PositionAttr = "position";
        /// <summary>
        /// Reused by the second emitter group below instead of a separate name.
        /// </summary>
        public const string VelocityAttr = "velocity";

        #endregion

        #region Affectors XML Constants

        /// <summary>
        /// Wrapper element for affectors; the four names after it are the affector kinds.
        /// </summary>
        public const string AffectorsElem = "Affectors";
        public const string AttractorElem = "Attractor";
        public const string RepellerElem = "Repeller";
        public const string FieldElem = "Field";
        public const string SinePathElem = "SinePath";

        //area of effect
        public const string AreaAttr = "area"; //Rectangle

        //SinePath constants
        public const string AmplitudeAttr = "amplitude"; //Vector2
        public const string PeriodMSAttr = "periodMS"; //int

        //Attractor Constants
        //strength is defined generically in base affector class
        public const string ClampAttr = "clamp"; //bool

        //Field Constants
        public const string FieldVelocityAttr = "fieldVelocity"; //Vector2
        public const string DampeningAttr = "dampening"; //float

        #endregion

        #region Emitter XML Constants

        /// <summary>
        /// A second emitter group; it continues the emitter names defined above.
        /// </summary>
        public const string ParticleCreatedAnimAttr = "particleCreatedAnim"; //int - animation id

        public const string PositionSpreadAttr = "positionSpread"; //Rectangle
        public const string VelocitySpreadAttr = "velocitySpread"; //Vector2

        /// <summary>
        /// Noted as a TimeSpan, unlike periodMS, which is noted as an int.
        /// </summary>
        public const string CreationDelayAttr = "creationDelay";  //TimeSpan

        public const string MaxParticlesToCreateAttr = "maxParticlesToCreate"; //int

        //VelocityAttr already defined

        #endregion

        #region ParticleType XML Constants

        public const string ParticleTypeElem = "ParticleType";
        public const string ParticleSpriteAttr = "sprite";
        public const string ParticleWeightAttr = "weight";
        public const string DisplayNameAttr = "displayName";
        public const string BoundsBehaviorAttr = "boundsBehavior";
        public const string BoundsAttr = "bounds";
        public const string NumParticlesPerEmitAttr = "numParticlesPerEmit";
        public const string ParticleLifeTimeMSAttr = "particleLifeTimeMS";
        #endregion
    }
}
