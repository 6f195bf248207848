/*
 * Entry point: creates the game, runs its loop, and disposes it when Run returns.
 */
namespace PelrabexXna
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (PelrabexGame game = new PelrabexGame())
            {
                game.Run();
            }
        }
    }
}
