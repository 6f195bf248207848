/*
 * Collects every occupied cell in board column x, from top to bottom, into a new PieceGroup with
 * id 0. Each piece keeps its coordinates, and empty cells are skipped.
 */
namespace Pelrabex
{
    public class LightningBoltPowerUp
    {
        private Player m_Player;

        public LightningBoltPowerUp(Player player)
        {
            m_Player = player;
        }

        public PieceGroup GetLightningBoltGroup(int x)
        {
            PieceGroup pg = new PieceGroup(0);

            for (int j = 0; j < m_Player.GameBoard.BoardHeight; ++j)
            {
                if (m_Player.GameBoard[x, j] != null)
                {
                    pg.AddPiece(m_Player.GameBoard[x, j], x, j);
                }
            }

            return pg;
        }
    }
}
