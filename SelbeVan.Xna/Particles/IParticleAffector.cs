using Microsoft.Xna.Framework;

namespace SelbeVan.Xna.Particles
{
    /// <summary>
    /// The idea is that by using inherited behavior, we are able to create reactions to certain
    /// things that emitters do (like the type of particle, whether or not to influence the particle, 
    /// when to turn off, updating the state variables (like direction, position, and alive).
    /// </summary>
    public interface IParticleAffector
    {
        /// <summary>
        /// Settable, so an affector can be switched off without removing it.
        /// </summary>
        bool IsActive { get; set; }
        void AffectParticle(IParticle particle);
        void NewParticleToAffect(IParticle particle);
        string DisplayName { get; set; }
    }
}
