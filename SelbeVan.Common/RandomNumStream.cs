/*
 * Produces a reproducible pseudo-random sequence from a seeded System.Random; all the integer
 * overloads are built on NextDouble.
 */
using System;
using System.Linq;

namespace SelbeVan.Common
{
    public class RandomNumStream : INumStream
    {
        /// <summary>
        /// Counts NextDouble calls across every instance, including those made through the Next
        /// overloads.
        /// </summary>
        public static int s_RandCounter;

        private Random m_Random;
        private int m_Seed;

        /// <summary>
        /// Without a seed, the default of 200 makes every such stream yield the same sequence.
        /// </summary>
        public RandomNumStream() : this(200)
        {
        }
        
        public RandomNumStream(int seed)
        {
            m_Seed = seed;
            m_Random = new Random(m_Seed);
        }

        public double NextDouble()
        {
            s_RandCounter++;
            return m_Random.NextDouble();
        }

        public double NextDouble(double max)
        {
            return NextDouble() * max;
        }

        public int Next(int a, int b)
        {
            // Swap a and b if necessary
            int x = Math.Min(a, b);
            int y = Math.Max(a, b);

            // Gives a value in [x, y): Next(3, 7) with a draw of 0.5 gives floor(0.5 * 4 + 3) = 5,
            // and equal bounds always return that bound.
            return (int) Math.Floor(NextDouble() * (y - x) + x);
        }

        public int Next(int max)
        {
            return Next(0, max);
        }

        public int Next()
        {
            return Next(0, 100);
        }
    }
}
