/*
 * Choices for what happens to a particle leaving its bounds.
 */
namespace SelbeVan.Xna.Particles
{
    public enum ParticleBoundsBehavior
    {
        DestroyParticle,
        BounceParticle,
        WrapParticle
    }
}
