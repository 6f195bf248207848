/*
 * A controllable clock for tests that stores time as UTC and does not advance on its own; only
 * Update, which adds an elapsed span, or the setters change it, so results do not depend on the
 * real clock.
 */
using System;

namespace SelbeVan.Common
{
    public class TestDateTimeSystem : ITimeSystem
    {
        private DateTime m_CurrentUtcNow;

        public TestDateTimeSystem() : this(new DateTime(1983,1,30,12,10,30))
        {
        }

        public TestDateTimeSystem(DateTime utcNow)
        {
            m_CurrentUtcNow = utcNow;
        }

        public void Update(TimeSpan elapsedTime)
        {
            this.m_CurrentUtcNow += elapsedTime;
        }

        public DateTime Now
        {
            get
            {
                // The default start value has DateTimeKind.Unspecified, which ToLocalTime treats
                // as UTC; the UtcNow setter stores its value without conversion.
                return m_CurrentUtcNow.ToLocalTime();
            }
            set
            {
                m_CurrentUtcNow = value.ToUniversalTime();
            }
        }

        public DateTime UtcNow
        {
            get
            {
                return m_CurrentUtcNow;
            }
            set
            {
                m_CurrentUtcNow = value;
            }
        }
    }


}
