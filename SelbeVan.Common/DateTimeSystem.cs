/*
 * Implements ITimeSystem by returning the machine clock in local time and UTC; TimeSystem uses it
 * by default.
 */
using System;

namespace SelbeVan.Common
{
    public class DateTimeSystem : ITimeSystem
    {
        public DateTime Now
        {
            get { return DateTime.Now; }
        }

        public DateTime UtcNow
        {
            get { return DateTime.UtcNow; }
        }

        public DateTimeSystem()
        { }
    }
}
