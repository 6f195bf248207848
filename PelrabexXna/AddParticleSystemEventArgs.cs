/*
 * Event data carrying a particle system to add; the board variant also carries the BoardLocation
 * where it belongs and passes the system on to the base constructor.
 */
using System;
using Pelrabex;
using SelbeVan.Xna.Particles;

namespace PelrabexXna
{
    public class AddParticleSystemEventArgs : EventArgs
    {
        public ParticleSystem ParticleSystem;

        public AddParticleSystemEventArgs(ParticleSystem system)
        {
            this.ParticleSystem = system;
        }
    }

    public class AddGameBoardParticleSystemEventArgs : AddParticleSystemEventArgs
    {
        public BoardLocation BoardLocation;

        public AddGameBoardParticleSystemEventArgs(ParticleSystem system, BoardLocation location)
            : base(system)
        {
            this.BoardLocation = location;
        }
    }
}
