using System;

namespace SelbeVan.Common
{
    /// <summary>
    /// This class is here to abstract out the time used inside
    /// the libraries, so that we can replace it with a
    /// thread-safe variant.
    /// 
    /// The current implementation is not thread-safe.
    /// </summary>
    public class TimeSystem
    {
        /// <summary>
        /// The static constructor runs before the first member access, so CurrentTimeSystem is set
        /// unless a caller assigns null. The reference time is taken at the class's first use, not
        /// at process start.
        /// </summary>
        static TimeSystem()
        {
            // need to initialize currentTimeSystem otherwise
            // if you do ElapsedTime immediately after startup
            // you get an error.
            CurrentTimeSystem = new DateTimeSystem();
            // This is how we can tell how long it takes for
            // a test to run for performance measurements.
            ReferenceStartingTimeUtc = CurrentTimeSystem.UtcNow;
        }

        /// <summary>
        /// Replacing this does not move ReferenceStartingTimeUtc, so ElapsedTime then compares two
        /// different clocks unless that is reset too.
        /// </summary>
        public static ITimeSystem CurrentTimeSystem { get; set; }

        public static DateTime ReferenceStartingTimeUtc { get; set; }

        /// <summary>
        /// With a reference of 10:00:00 and UtcNow 10:00:05, this gives 5 seconds.
        /// </summary>
        public static TimeSpan ElapsedTime
        {
            get { return UtcNow - ReferenceStartingTimeUtc; }
        }

        public static DateTime Now
        {
            get { return CurrentTimeSystem.Now; }
        }

        public static DateTime UtcNow
        {
            get { return CurrentTimeSystem.UtcNow; }
        }
    }
}
