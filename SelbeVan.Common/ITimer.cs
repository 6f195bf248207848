using System;

namespace SelbeVan.Common
{
    /// <summary>
    /// Summary
    /// 
    /// A time class that lets us easily add a timer in
    /// Updates should be called on the physical timer if necessary (not on ourselves!)
    /// </summary>
    public interface ITimer
    {
        #region Properties

        TimeSpan Interval { get; set; }
        TimeSpan TimeTillFire { get; }

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// The timer has no clock of its own; time only moves forward by the elapsedTime passed to
        /// Update.
        /// </summary>
        void Update( TimeSpan elapsedTime );
        void StartTimer();
        void StopTimer();
        void RestartTimer();
        void PauseTimer();
        void ResumeTimer();

        #endregion

        #endregion

        #region Events

        event EventHandler TimerFired;

        #endregion

        /// <summary>
        /// Started and active are separate flags, so a timer may have been started yet not be
        /// active now.
        /// </summary>
        bool HasBeenStarted { get; }
        bool IsActive { get; }
    }
}
