/*
 * Bomb power-up that clears a two-by-two square of the owning player's board. SetBombLocation
 * stores an anchor cell after checking it lies on the board. DoPowerUp then destroys the anchor
 * and its right, lower and lower-right neighbours, and records a PowerUp/BombUsed statistic at the
 * anchor.
 */
using System;

namespace Pelrabex
{
    public class BombPowerUp : PowerUpBase
    {
        private int m_BoardX;
        private int m_BoardY;

        public BombPowerUp(Player player, IGameEngine gameEngine) : base(player, gameEngine)
        {
        }

        public void SetBombLocation(int x, int y)
        {
            // Valid x runs from 0 to BoardWidth - 1. On a board 8 wide, x = 8 throws and the
            // stored location stays as it was.
            if (x < 0 || x > m_Player.GameBoard.BoardWidth - 1)
                throw new ArgumentException("bomb x-position out of game board bounds!");
            if (y < 0 || y > m_Player.GameBoard.BoardHeight - 1)
                throw new ArgumentException("bomb y-position out of game board bounds!");
            m_BoardX = x;
            m_BoardY = y;
        }

        // Actually bomb explosion goes here
        public override void DoPowerUp()
        {
            GamePieceBoard board = m_Player.GameBoard;

            // blow up the pieces around the bomb
            board.DestroyPieceAt(m_BoardX, m_BoardY);
            board.DestroyPieceAt(m_BoardX+1, m_BoardY);
            board.DestroyPieceAt(m_BoardX, m_BoardY+1);
            board.DestroyPieceAt(m_BoardX+1, m_BoardY+1);

            m_GameEngine.StatisticEngine.Add("PowerUp/BombUsed", new BoardLocation(m_BoardX, m_BoardY));
        }
    }
}
