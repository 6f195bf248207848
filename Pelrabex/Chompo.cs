using System;

using SelbeVan.Common;

namespace Pelrabex
{
    /// <summary>
    /// Represents a guy who eats his way across the board.
    /// </summary>
    public class Chompo : PowerUpBase
    {
        ITimer m_ChompTimer;
        int m_Increment = 1;

        /// <summary>
        /// The timer is created idle; it starts only in DoPowerUp and advances only when Update
        /// passes elapsed time to it.
        /// </summary>
        public Chompo(Player player, IGameEngine engine)
            : base(player, engine)
        {
            m_ChompTimer = new Timer();
            m_ChompTimer.TimerFired += OnChompTimerFired;
        }

        /// <summary>
        /// Each tick handles one column: it raises LocationChomped, then destroys the pieces, then
        /// steps one column toward the far edge.
        /// </summary>
        void OnChompTimerFired(object sender, EventArgs e)
        {
            if (LocationChomped != null)
            {
                LocationChomped(this, new BoardLocationEventArgs(CurrentBoardX, BoardY));
            }
            m_Player.GameBoard.DestroyPieceAt(CurrentBoardX, BoardY);
            // This clears a two-row band, so the row given to SetupChompo must leave room for
            // row+1 on the board.
            m_Player.GameBoard.DestroyPieceAt(CurrentBoardX, BoardY+1);
            CurrentBoardX += m_Increment;
            // The check runs after the step. For example, on a board 8 wide going left to right, X
            // becomes 8 after column 7 is chomped, and the run ends.
            if (CurrentBoardX < 0  || CurrentBoardX > m_Player.GameBoard.BoardWidth - 1)
            {
                // no longer within the bounds of the board: end chompo
                m_ChompTimer.StopTimer();
                // Unhooking the handler means a later restart of the timer cannot chomp again.
                m_ChompTimer.TimerFired -= OnChompTimerFired;
                if (ChompoDone != null)
                {
                    ChompoDone(this, EventArgs.Empty);
                }
            }
        }

        // call this to set Chompo up to run.
        public void SetupChompo(int row, bool fromLeft, TimeSpan chompInterval)
        {
            // set vertical position.
            BoardY = row;
            ChompInterval = chompInterval;
            // set horizontal position based on fromLeft boolean
            if (fromLeft)
            {
                CurrentBoardX = 0; // set left edge of the board.
                m_Increment = 1; // set the increment amount to 1
            }
            // Exactly one of these two branches runs, so the increment is always 1 or -1.
            if (!fromLeft)
            {
                CurrentBoardX = m_Player.GameBoard.BoardWidth-1; // set right edge of the board.
                m_Increment = -1; // set the increment amount to -1
            }
        }

        public TimeSpan ChompInterval
        {
            get { return m_ChompTimer.Interval; }
            set { m_ChompTimer.Interval = value; }
        }

        public void ChompoStarting()
        {
            m_GameEngine.StatisticEngine.Add("PowerUp/ChompoAppeared", BoardY);
        }

        public override void DoPowerUp()
        {
            m_ChompTimer.StartTimer();
        }

        public void Update(TimeSpan elapsedTime)
        {
            m_ChompTimer.Update(elapsedTime);
        }

        public int BoardY
        {
            get;
            set;
        }

        public int CurrentBoardX
        {
            get;
            set;
        }

        public bool LeftToRight
        {
            // This is true before SetupChompo runs, because the increment starts at 1.
            get { return m_Increment == 1; }
        }
        public event EventHandler<BoardLocationEventArgs> LocationChomped;
        public event EventHandler<EventArgs> ChompoDone;
    }
}
