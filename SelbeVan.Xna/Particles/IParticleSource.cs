/*
 * Particle emitter contract: set up with content and a number stream, then updated with game time
 * to yield particles.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SelbeVan.Common;
using Microsoft.Xna.Framework.Content;

namespace SelbeVan.Xna.Particles
{
    public interface IParticleSource
    {
        void InitializeEmitter( ContentManager contentMgr, INumStream randomizer );
        IList<IParticle> UpdateEmitter( GameTime elapsedTime );
        Vector3 Position { get; set; }
    }
}
