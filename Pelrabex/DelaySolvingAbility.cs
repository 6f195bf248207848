using System;
using SelbeVan.Common;

namespace Pelrabex
{
    /// <summary>
    /// this class keeps track of the player's delay solving abilities, and enforces rules for using it.
    /// </summary>
    public class DelaySolvingAbility
    {
        /// <summary>
        /// initializes a new instance of the DelaySolvingAbility class.
        /// </summary>
        /// <param name="player">the player this ability is intended for.</param>
        /// <param name="gameEngine">the game engine this ability is intended to work on.</param>
        public DelaySolvingAbility(Player player, IGameEngine gameEngine)
        {
            Player = player;
            GameEngine = gameEngine;

            m_RestoreTimer = new SelbeVan.Common.Timer();
            m_RestoreTimer.Interval = TimeSpan.Zero;
            m_RestoreTimer.TimerFired += OnRestoreTimerFired;

            m_DelayTimer = new SelbeVan.Common.Timer();
            // DelaySolvingMaxTime has not been assigned yet, so this interval is TimeSpan.Zero
            // until the property setter runs.
            m_DelayTimer.Interval = DelaySolvingMaxTime;
            m_DelayTimer.TimerFired += OnDelayTimerFired;
        }

        /// <summary>
        /// responsible for starting the restore timer properly, after the player has delayed their solves.
        /// </summary>
        private void OnDelayTimerFired(object sender, EventArgs e)
        {
            // Cleared before the timers and events change, so handlers see IsDelaying false and
            // CurrentDelaySolvingTimeLeft reads the restore timer.
            IsDelaying = false;
            m_DelayTimer.StopTimer();
            // The gauge ran out, so the restore interval is the full max. Time left starts at zero
            // and climbs to the max as this timer counts down.
            m_RestoreTimer.Interval = DelaySolvingMaxTime;
            m_RestoreTimer.StartTimer();

            if (IsDelayingChanged != null)
                IsDelayingChanged(this, EventArgs.Empty);
            if (DelaySolveEmpty != null)
                DelaySolveEmpty(this, EventArgs.Empty);
        }

        /// <summary>
        /// responsible for setting up the timer properly after the restore process has completed.
        /// </summary>
        private void OnRestoreTimerFired(object sender, EventArgs e)
        {
            // Interval goes back to zero so any later read while paused gives max minus zero, a
            // full gauge.
            m_RestoreTimer.StopTimer();
            m_RestoreTimer.Interval = TimeSpan.Zero;
            if (RestoringDone != null)
                RestoringDone(this, EventArgs.Empty);
        }

        /// <summary>
        /// the number of milliseconds that must remain before the player can enter the delay solving state.
        /// </summary>
        private const int BeginThresholdMS = 1000;

        /// <summary>
        /// the number of milliseconds between the restore calculations
        /// </summary>
        private const int RestoreIntervalMS = 100;

        /// <summary>
        /// the maximum amount of time a player can save up for delaying solving.
        /// </summary>
        private TimeSpan m_DelaySolvingMaxTime;

        /// <summary>
        /// the maximum amount of time a player can save up for delaying solving.
        /// </summary>
        public TimeSpan DelaySolvingMaxTime
        {
            get { return m_DelaySolvingMaxTime; }
            set
            {
                m_DelaySolvingMaxTime = value;
                m_RestoreTimer.Interval = TimeSpan.Zero;
                m_DelayTimer.Interval = DelaySolvingMaxTime;
            }
        }

        /// <summary>
        /// the amount of time the player has left, for delaying solves.
        /// </summary>
        public TimeSpan CurrentDelaySolvingTimeLeft
        {
            get
            {
                // if the player is delaying their solve, use the timeleft on the delay timer.
                if (IsDelaying)
                    return m_DelayTimer.TimeTillFire;

                // if the restore timer is active, or paused after restoring, find out how much time we need added back onto it.
                if (m_RestoreTimer.IsActive || IsPaused)
                {
                    // if the restore timer has been set to below zero, in a previous update, then the player's current
                    // time left should be the MaxTime.
                    if (m_RestoreTimer.TimeTillFire < TimeSpan.Zero)
                        return DelaySolvingMaxTime;

                    // The restore timer's remaining time is the amount still used up. Example: max
                    // 5 s with 2 s left on the restore timer gives 3 s available.
                    return DelaySolvingMaxTime - m_RestoreTimer.TimeTillFire;
                }

                // otherwise return the default value.
                return DelaySolvingMaxTime;
            }
        }

        /// <summary>
        /// the amount of time per second the player's delay solve gauge refreshes.
        /// </summary>
        public TimeSpan RestoreRate { get; set; }

        /// <summary>
        /// returns the Game Engine object that this ability is currently working on.
        /// </summary>
        public IGameEngine GameEngine { get; private set; }

        /// <summary>
        /// returns the Player object that this ability is currently working on.
        /// </summary>
        public Player Player { get; private set; }

        /// <summary>
        /// a boolean value which returns true if this player is currently in the delaying state.
        /// </summary>
        public bool IsDelaying { get; private set; }

        /// <summary>
        /// a boolean value which returns true if the system that governs this ability has been paused.
        /// </summary>
        public bool IsPaused { get; private set; }

        /// <summary>
        /// a boolean value that tells whether or not a player has enough time in their DelaySolvingAbility,
        /// that they can execute the delay.
        /// </summary>
        public bool CanDelaySolve
        {
            get
            {
                // Strictly greater, so exactly 1000 ms left is not enough. BeginDelaySolving
                // repeats this same test.
                if (CurrentDelaySolvingTimeLeft.TotalMilliseconds > BeginThresholdMS)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// begins the process of delay solving.
        /// </summary>
        public void BeginDelaySolving(bool isTimeStopped)
        {
            if (CurrentDelaySolvingTimeLeft.TotalMilliseconds > BeginThresholdMS)
            {
                // if we are currently delaying, go ahead and end our current delaying session.
                if (IsDelaying)
                    EndDelaySolving(isTimeStopped);

                // Read before IsDelaying is set. Once it is true, CurrentDelaySolvingTimeLeft
                // returns the delay timer's own remaining time instead of the restored amount.
                m_DelayTimer.Interval = CurrentDelaySolvingTimeLeft;

                IsDelaying = true;

                // if the restore process was busy restoring, stop it from doing that now.
                if (m_RestoreTimer.IsActive)
                    m_RestoreTimer.StopTimer();

                // if we are allowed to delay our solves (time is not stopped) then go ahead and start the
                // delay timer.
                if (!isTimeStopped)
                {
                    m_DelayTimer.StartTimer();
                }
                else
                {
                    // otherwise stop the delay timer and pause everything.
                    m_DelayTimer.StopTimer();
                    // IsPaused is set so that a later ResumeDelaySolving acts on the delay timer.
                    IsPaused = true;
                }

                // raise the event that tells everyone we just started delaying our solves.
                if (IsDelayingChanged != null)
                    IsDelayingChanged(this, EventArgs.Empty);
            }

            // otherwise the player doesn't have enough time left to execute the delay process
            // ignore the call and don't do anything.
        }

        /// <summary>
        /// pauses the delaysolving ability. (stops timers)
        /// </summary>
        public void PauseDelaySolving()
        {
            // Repeated pauses do nothing, so a timer is never paused twice.
            if (IsPaused == false)
            {
                IsPaused = true;
                if (IsDelaying)
                    m_DelayTimer.PauseTimer();
                else
                    m_RestoreTimer.PauseTimer();
            }
        }

        /// <summary>
        /// resumes the delaysolving ability. (restarts timers)
        /// </summary>
        public void ResumeDelaySolving()
        {
            if (IsPaused)
            {
                IsPaused = false;
                // Resumes whichever timer matches the current state. Begin or End called while
                // paused decides which one that is.
                if (IsDelaying)
                    m_DelayTimer.ResumeTimer();
                else
                    m_RestoreTimer.ResumeTimer();
            }
        }

        /// <summary>
        /// ends the process of delay solving.
        /// </summary>
        public void EndDelaySolving(bool isTimeStopped)
        {
            // subtracts the total number of milliseconds used (maxtime - timeleft on delaytimer) from the
            // restoration time.
            m_RestoreTimer.Interval = DelaySolvingMaxTime - CurrentDelaySolvingTimeLeft;

            // Cleared only after the restore interval above is computed, because the getter reads
            // the delay timer while IsDelaying is true. Example: max 5 s with 3 s left on the
            // delay timer gives a 2 s restore interval.
            IsDelaying = false;

            if (m_DelayTimer.IsActive)
                m_DelayTimer.StopTimer();

            if (!isTimeStopped)
            {
                m_RestoreTimer.StartTimer();
            }
            else
            {
                // With time stopped, the restore timer stays stopped and IsPaused is left true for
                // ResumeDelaySolving.
                IsPaused = true;
                m_RestoreTimer.StopTimer();
            }

            if (IsDelayingChanged != null)
                IsDelayingChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// update function called every update by our game engine.
        /// </summary>
        public void Update(TimeSpan elapsedTime)
        {
            // The restore timer is updated first. If the delay timer fires below and starts a
            // restore, that restore is not advanced again in this call.
            m_RestoreTimer.Update(elapsedTime);
            m_DelayTimer.Update(elapsedTime);
        }

        /// <summary>
        /// this event is fired whenever the player is delaying their solves.
        /// </summary>
        public event EventHandler<EventArgs> IsDelayingChanged;

        /// <summary>
        /// this event is fired whenever the player's Delay Solve bar has restored itself.
        /// </summary>
        public event EventHandler<EventArgs> RestoringDone;

        /// <summary>
        /// this event is fired whenever the player's delay solve bar is empty.
        /// </summary>
        public event EventHandler<EventArgs> DelaySolveEmpty;

        /// <summary>
        /// a timer that counts the restoration of the player's delay solve gauge.
        /// </summary>
        private ITimer m_RestoreTimer;

        /// <summary>
        /// a timer that counts down player's time delaying their solves.
        /// </summary>
        private ITimer m_DelayTimer;
    }
}
