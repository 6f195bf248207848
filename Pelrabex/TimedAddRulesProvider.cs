/*
 * Drives piece arrival for a player on a timer. Each tick, unless IsPaused is set, it places the
 * level's number of new pieces at random empty cells, taking them from the player's piece queue.
 * The timer passed in is set to one second here and advanced only through Update.
 */
using System;
using Pelrabex;
using SelbeVan.Common;

namespace Pelrabex
{
    public class TimedAddRulesProvider : IGameRulesProvider
    {
        private bool m_IsRunning;
        private Player m_Player;
        private IGameEngine m_GameEngine;
        private SelbeVan.Common.ITimer m_Timer;

        public TimedAddRulesProvider(IGameEngine engine, Player player, SelbeVan.Common.ITimer timer)
        {
            m_Player = player;
            m_GameEngine = engine;
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.TimerFired += new EventHandler(OnTimerFired);
            m_Timer = timer;
        }

        public double IntervalInMS
        {
            get { return m_Timer.Interval.TotalMilliseconds; }
            set { m_Timer.Interval = TimeSpan.FromMilliseconds(value); }
        }

        /// <summary>
        /// Pauses or resumes the timer only when the value changes; IsPaused instead lets the timer
        /// keep firing but skips the add.
        /// </summary>
        public bool IsRunning
        {
            get { return m_IsRunning; }
            set {
                if (m_IsRunning != value)
                {
                    m_IsRunning = value;
                    if (m_IsRunning)
                        m_Timer.ResumeTimer();
                    else
                        m_Timer.PauseTimer();
                }
            }
        }

        public bool IsPaused
        {
            get;
            set;
        }

        public void Update(TimeSpan elapsedTime)
        {
            m_Timer.Update(elapsedTime);
        }

        private void OnTimerFired(object sender, EventArgs args)
        {
            if (!IsPaused)
                CheckToAddNewPiece();
        }

        private void CheckToAddNewPiece()
        {
            for (int i = 0; i < m_GameEngine.CurrentLevel.NumPiecesPerAdd; i++)
            {
                int x, y;
                if (m_Player.GameBoard.FindRandomEmptyLocation(m_GameEngine.Rand, out x, out y))
                {
                    // Takes the queued piece and appends a freshly created one, so the queue
                    // length stays the same.
                    IGamePiece piece = m_Player.PieceQueue.Pop();
                    IGamePiece newPiece = m_GameEngine.CurrentLevel.CreateNewPiece(m_GameEngine.Rand);
                    m_Player.PieceQueue.Enqueue(newPiece);
                    m_Player.GameBoard.AddPiece(piece, x, y);
                }
                else
                {
                    // The loop continues after this, so a full board with three pieces per add
                    // reaches it three times in one tick.
                    m_Player.PlayerHasDied();
                }
            }
        }
    }
}
