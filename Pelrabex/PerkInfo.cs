/*
 * Holds settable maximum counts for bombs, airstrikes and time stops.
 */
using System;

namespace Pelrabex
{
    public class PerkInfo
    {
        private TimeSpan m_DelaySolveMaxTime;
        private TimeSpan m_DelaySolveRecharceRate;

        public int MaxBombs { get; set; }
        public int MaxAirstrikes { get; set; }
        public int MaxTimeStops { get; set; }
    }
}
