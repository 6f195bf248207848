/*
 * Shuffles each piece on the player's board to a random cell. DoPowerUp lists all cells and gives
 * each occupied cell a destination drawn without replacement from that list. It records the moves
 * and applies them only afterwards, so the assignment reads an unchanged board.
 */
using System.Collections.Generic;
using SelbeVan.Common;

namespace Pelrabex
{
    public class RandomizePowerUp : PowerUpBase
    {
        /// <summary>
        /// One planned move: the piece, where it was and where it goes.
        /// </summary>
        private class MoveLocations
        {
            public MoveLocations(IGamePiece g, BoardLocation src, BoardLocation dst)
            {
                this.Source = src;
                this.Destination = dst;
                this.Piece = g;
            }

            public BoardLocation Source { get; private set; }
            public BoardLocation Destination { get; private set; }
            public IGamePiece Piece { get; private set; }
        }

        private List<BoardLocation> m_AvailableLocations;
        private List<MoveLocations> m_MoveResults;

        public RandomizePowerUp(Player player, IGameEngine gameEngine)
            : base(player, gameEngine)
        {
        }

        public override void DoPowerUp()
        {
            m_MoveResults = new List<MoveLocations>();

            int boardWidth = m_Player.GameBoard.BoardWidth;
            int boardHeight = m_Player.GameBoard.BoardHeight;
            m_AvailableLocations = new List<BoardLocation>();

            for (int x = 0; x < boardWidth; x++)
            {
                for (int y = 0; y < boardHeight; y++)
                {
                    m_AvailableLocations.Add(new BoardLocation(x, y));
                }
            }

            for (int x = 0; x < boardWidth; x++)
            {
                for (int y = 0; y < boardHeight; y++)
                {
                    IGamePiece piece = m_Player.GameBoard[x, y];
                    if (piece != null)
                    {
                        GetRandomBoardLocation(piece, new BoardLocation(x, y));
                    }
                }
            }

            // Destinations are unique, so the board ends with at most one piece per cell, though a
            // cell can briefly hold two while earlier moves land on pieces not yet moved.
            for (int i = 0; i < m_MoveResults.Count; i++)
            {
                MoveLocations moves = m_MoveResults[i];
                m_Player.GameBoard.MovePiece(moves.Piece, moves.Source.X, moves.Source.Y, moves.Destination.X, moves.Destination.Y);
            }
        }

        /// <summary>
        /// Draws a random index into the remaining cells and redraws while the pick equals the
        /// piece's own cell, unless only one cell is left. The chosen cell is then removed so no
        /// later piece can take it. On a full 2 by 2 board, the last piece may be left its own
        /// cell.
        /// </summary>
        private BoardLocation GetRandomBoardLocation(IGamePiece g, BoardLocation source)
        {
            BoardLocation location = new BoardLocation(-1, -1);
            int avail = 0;
            do
            {
                avail = m_GameEngine.Rand.Next(m_AvailableLocations.Count);
                location = m_AvailableLocations[avail];
            }
            while (location == source && m_AvailableLocations.Count > 1);
            m_MoveResults.Add(new MoveLocations(g, source, location));
            m_AvailableLocations.RemoveAt(avail);
            return location;
        }
    }
}
