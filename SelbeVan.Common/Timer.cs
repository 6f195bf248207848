/*
 * Interval timer driven by the elapsed time passed to Update rather than by a clock. While it is
 * active, it accumulates time and raises TimerFired once for each whole interval passed, carrying
 * the leftover into the next update. StartTimer and RestartTimer activate it from zero, PauseTimer
 * and ResumeTimer keep the accumulated time, and StopTimer deactivates it and clears the time.
 */
using System;

namespace SelbeVan.Common
{
    public class Timer : ITimer
    {
        public TimeSpan TimeTillFire
        {
            get
            {         
                // Example: with a 2 s interval and 0.5 s accumulated, this returns 1.5 s.
                if (this.m_TimeSinceStart > TimeSpan.Zero)
                    return (this.m_Interval - m_TimeSinceStart);
                else
                    return this.Interval;
            }
        }

        TimeSpan m_Interval;
        public TimeSpan Interval
        {
            get { return m_Interval; }
            set { this.m_Interval = value; }
        }

        private TimeSpan m_TimeSinceStart;

        #region Members

        public bool IsActive { get; private set; }

        public DateTime StartTime { get; private set; }

        #endregion

        public void Update(TimeSpan elapsedTime)
        {
            if (this.IsActive)
            {
                m_TimeSinceStart += elapsedTime;
                // A zero interval never fires, which also keeps the division below from dividing
                // by zero.
                if (m_Interval.Ticks != 0 && m_TimeSinceStart >= m_Interval)
                {
                    // Example: a 100 ms interval with 250 ms accumulated fires twice and keeps 50
                    // ms.
                    long fireIntervals = m_TimeSinceStart.Ticks / m_Interval.Ticks;
                    long remainder = m_TimeSinceStart.Ticks % m_Interval.Ticks;

                    // The remainder is placed back into the timer.
                    m_TimeSinceStart = TimeSpan.FromTicks(remainder);

                    // The leftover is stored before firing, so handlers see the state of the next
                    // interval.
                    for (int firedTimes = 0; firedTimes < fireIntervals; ++firedTimes)
                    {
                        if (TimerFired != null)
                            TimerFired(this, EventArgs.Empty);
                    }
                }
            }
        }

        public void StartTimer()
        {
            if (!this.IsActive)
            {
                this.RestartTimer();
            }
        }

        public void StopTimer()
        {
            this.IsActive = false;
            StartTime = DateTime.MinValue;

            m_TimeSinceStart = TimeSpan.Zero;
        }

        public void RestartTimer()
        {
            this.IsActive = true;
            this.HasBeenStarted = true;
            StartTime = DateTime.UtcNow;

            m_TimeSinceStart = TimeSpan.Zero;
        }

        public void PauseTimer()
        {
            if (this.HasBeenStarted && this.IsActive)
            {
                this.IsActive = false;
            }
        }

        /// <summary>
        /// If the timer was never started, resuming starts it from zero; otherwise resuming only
        /// reactivates it.
        /// </summary>
        public void ResumeTimer()
        {
            if (!this.HasBeenStarted)
            {
                this.StartTimer();
            }
            else if (!IsActive)
            {
                IsActive = true;
            }
        }

        public event EventHandler TimerFired;
        public bool HasBeenStarted { get; private set; }
        public Timer()
        { }
    }
}
