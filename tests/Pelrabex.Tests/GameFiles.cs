using System.Runtime.CompilerServices;
using PelrabexXna;

namespace Pelrabex.Tests
{
    /// <summary>
    /// Loads the game's resource and configuration files into GameContext once,
    /// through the game's own static constructor, as the game does at start.
    /// </summary>
    public static class GameFiles
    {
        public static void Load()
        {
            // The runtime runs a class constructor at most once, so repeated calls load nothing
            // twice.
            RuntimeHelpers.RunClassConstructor(typeof(PelrabexGame).TypeHandle);
        }
    }
}
