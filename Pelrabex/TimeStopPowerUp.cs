/*
 * Pauses the player's rules provider for ten seconds. DoPowerUp starts a new timer and records
 * this instance in the player's KeyValues under timeStopPowerUp. When the timer fires, the pause
 * is lifted and TimeStarting is raised. Update must be called on the current instance to drive its
 * timer.
 */
using System;
using SelbeVan.Common;

namespace Pelrabex
{
    public class TimeStopPowerUp : PowerUpBase
    {
        private ITimer m_TimeStopTimer;

        public TimeStopPowerUp(Player player, IGameEngine gameEngine)
            : base(player, gameEngine)
        {
        }

        public override void DoPowerUp()
        {
            m_TimeStopTimer = new SelbeVan.Common.Timer();
            m_TimeStopTimer.TimerFired += new EventHandler(OnTimerFired);
            if (m_Player.KeyValues.ContainsKey("timeStopPowerUp"))
            {
                // this is so we get the "first in" effect, but also if the powerup is
                // gotten again while it is active just to extend the time
                TimeStopPowerUp powerUp = m_Player.KeyValues["timeStopPowerUp"] as TimeStopPowerUp;
                if (powerUp != null)
                {
                    // Detaching the previous timer keeps it from unpausing early, so only the
                    // newest instance ends the pause.
                    powerUp.m_TimeStopTimer.StopTimer();
                    powerUp.m_TimeStopTimer.TimerFired -= new EventHandler(powerUp.OnTimerFired);
                }
                m_Player.KeyValues["timeStopPowerUp"] = this;
            }
            else
                m_Player.KeyValues.Add("timeStopPowerUp", this);
            m_GameEngine.StatisticEngine.Add("PowerUp/TimestopUsed", String.Empty);
            m_TimeStopTimer.Interval = TimeSpan.FromSeconds(10);
            m_TimeStopTimer.StartTimer();
            m_Player.RulesProvider.IsPaused = true;
            if (TimeStopped != null)
                TimeStopped(this, EventArgs.Empty);
        }

        public void Update(TimeSpan elapsedTime)
        {
            m_TimeStopTimer.Update(elapsedTime);
        }

        /// <summary>
        /// Runs once: it stops its timer and detaches itself, so later Update calls do nothing
        /// further.
        /// </summary>
        private void OnTimerFired(object sender, EventArgs e)
        {
            m_Player.RulesProvider.IsPaused = false;
            m_TimeStopTimer.StopTimer();
            m_TimeStopTimer.TimerFired -= new EventHandler(OnTimerFired);
            if (TimeStarting != null)
                TimeStarting(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> TimeStopped;
        public event EventHandler<EventArgs> TimeStarting;
    }
}
