/*
 * Runs a delayed airstrike on the player's board. DoPowerUp starts a one-second lead-in timer, and
 * each later tick bombs the next queued strike location, which destroys a two-by-two block of
 * pieces and raises AirstrikeLocationBombed. Strike locations must be queued with
 * SetupDestroyLocations before the bombing ticks begin. The owner must keep calling Update so the
 * timer advances.
 */
using System;
using System.Collections.Generic;
using SelbeVan.Common;

namespace Pelrabex
{
    public class AirstrikePowerUp : PowerUpBase
    {
        private ITimer m_BombTimer;
        private bool m_LeadingUpToStrike;

        public AirstrikePowerUp(Player player, IGameEngine gameEngine)
            : base(player, gameEngine)
        {
            this.StrikeLocations = new List<BoardLocation>();
            m_BombTimer = new SelbeVan.Common.Timer();
        }

        public override void DoPowerUp()
        {
            m_GameEngine.StatisticEngine.Add("PowerUp/AirstrikeUsed", String.Empty);
            m_BombTimer.Interval = TimeSpan.FromMilliseconds(1000);
            m_BombTimer.TimerFired += new EventHandler(m_BombTimer_TimerFired);
            m_LeadingUpToStrike = true;
            m_BombTimer.StartTimer();
        }

        public void Update(TimeSpan elapsedTime)
        {
            m_BombTimer.Update(elapsedTime);
        }

        /// <summary>
        /// The first tick only ends the lead-in and switches to a 150 ms interval; each later tick
        /// takes the oldest location. With three locations, bombs fall at 1150, 1300 and 1450 ms,
        /// and then the timer stops and detaches this handler.
        /// </summary>
        void m_BombTimer_TimerFired(object sender, EventArgs e)
        {
            if (m_LeadingUpToStrike)
            {
                m_LeadingUpToStrike = false;
                m_BombTimer.Interval = TimeSpan.FromMilliseconds(150);
                m_BombTimer.RestartTimer();
            }
            else
            {
                // At least one location must be queued here, and list order sets the bombing
                // order.
                BoardLocation loc = StrikeLocations[0];
                StrikeLocations.RemoveAt(0);
                DestroyAtLocation(loc.X, loc.Y);
                if (AirstrikeLocationBombed != null)
                    AirstrikeLocationBombed(this, new BoardLocationEventArgs(loc));

                if (StrikeLocations.Count == 0)
                {
                    m_BombTimer.StopTimer();
                    m_BombTimer.TimerFired -= new EventHandler(this.m_BombTimer_TimerFired);
                }
            }
        }

        /// <summary>
        /// Destroys the cell at (x, y) and its right, lower and lower-right neighbours;
        /// DestroyPiece skips empty cells.
        /// </summary>
        private void DestroyAtLocation(int x, int y)
        {
            GamePieceBoard gameBoard = m_Player.GameBoard;
            gameBoard.DestroyPieceAt(x, y);
            gameBoard.DestroyPieceAt(x + 1, y);
            gameBoard.DestroyPieceAt(x, y + 1);
            gameBoard.DestroyPieceAt(x + 1, y + 1);
        }

        public void SetupDestroyLocations(int number)
        {
            GamePieceBoard gameBoard = m_Player.GameBoard;
            INumStream rand = m_GameEngine.Rand;

            for (int i = 0; i < number; i++)
            {
                int x = (int)(rand.NextDouble((gameBoard.BoardWidth - 1) / 2f) * 2);
                int y = (int)(rand.NextDouble((gameBoard.BoardHeight - 1) / 2f) * 2);

                this.StrikeLocations.Add(new BoardLocation(x, y));
            }
        }

        public event EventHandler<BoardLocationEventArgs> AirstrikeLocationBombed;
        public List<BoardLocation> StrikeLocations { get; private set; }
    }
}
