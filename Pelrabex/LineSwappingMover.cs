/*
 * Handles command-piece activation by swapping two adjacent lines of the player's board: the
 * primary action swaps column x with x + 1, and the secondary swaps row y with y + 1. Each swap
 * first snapshots the occupied cells of both lines as PieceInfo records, then moves them through
 * the board's MovePiece. A statistic is recorded, and solved pieces are rechecked.
 */
using System.Collections.Generic;
using SelbeVan.Common;

namespace Pelrabex
{
    public class LineSwappingMover : IPieceMover
    {
        public int CommandPieceActivated(IGameEngine gameEngine, Player player, int x, int y, PieceActivationType action)
        {
            IStatisticEngine statEngine = gameEngine.StatisticEngine;
            int numPiecesSwapped = 0;
            // Any other action moves nothing and returns 0, though solved pieces are still
            // rechecked.
            if (action == PieceActivationType.Primary)
            {
                numPiecesSwapped = SwapVerticalLines(player, x, y);
                statEngine.Add("CommandPiece/VerticalLinesSwapped", x);
            }
            else if (action == PieceActivationType.Secondary)
            {
                numPiecesSwapped = SwapHorizontalLines(player, x, y);
                statEngine.Add("CommandPiece/HorizontalLinesSwapped", y);
            }
            player.CheckForSolvedPieces();
            return numPiecesSwapped;
        }

        private void AddPieceToList(List<PieceInfo> pieces, Player player, int x, int y)
        {
            IGamePiece piece = player.GameBoard[x, y];
            if (piece != null)
            {
                pieces.Add(new PieceInfo(piece, x, y));
            }
        }

        private List<PieceInfo> GetVerticalLinePieces(Player player, int col)
        {
            List<PieceInfo> pieces = new List<PieceInfo>();
            // Walks Constants.NumVertPieces rows rather than reading the board's height; empty
            // cells are left out of the list.
            for (int j = 0; j < Constants.NumVertPieces; j++)
            {
                AddPieceToList(pieces, player, col, j);
            }
            return pieces;
        }

        private List<PieceInfo> GetHorizontalLinePieces(Player player, int row)
        {
            List<PieceInfo> pieces = new List<PieceInfo>();
            for (int i = 0; i < Constants.NumHorzPieces; i++)
            {
                AddPieceToList(pieces, player, i, row);
            }
            return pieces;
        }

        /** Returns the number of pieces swapped */
        private int SwapVerticalLines(Player player, int cx, int cy)
        {
            // Both columns are read before anything moves, so pieces shifted right are not picked
            // up again. During the first loop a right-hand cell can briefly hold two pieces, so
            // GamePieceMoved handlers must not read such cells through the indexer. Example: four
            // pieces in column 2 and three in column 3 give a result of 7.
            List<PieceInfo> leftPieces = GetVerticalLinePieces(player, cx);
            List<PieceInfo> rightPieces = GetVerticalLinePieces(player, cx + 1);
            for (int i = 0; i < leftPieces.Count; i++)
            {
                PieceInfo i1 = leftPieces[i];
                player.GameBoard.MovePiece(i1.Piece, i1.X, i1.Y, i1.X + 1, i1.Y);
            }
            for (int i = 0; i < rightPieces.Count; i++)
            {
                PieceInfo i2 = rightPieces[i];
                player.GameBoard.MovePiece(i2.Piece, i2.X, i2.Y, i2.X - 1, i2.Y);
            }
            return leftPieces.Count + rightPieces.Count;
        }

        /// <summary>
        /// Mirrors SwapVerticalLines for rows cy and cy + 1; the top row moves down first.
        /// </summary>
        private int SwapHorizontalLines(Player player, int cx, int cy)
        {
            List<PieceInfo> topPieces = GetHorizontalLinePieces(player, cy);
            List<PieceInfo> bottomPieces = GetHorizontalLinePieces(player, cy + 1);
            for (int i = 0; i < topPieces.Count; i++)
            {
                PieceInfo i1 = topPieces[i];
                player.GameBoard.MovePiece(i1.Piece, i1.X, i1.Y, i1.X, i1.Y + 1);
            }
            for (int i = 0; i < bottomPieces.Count; i++)
            {
                PieceInfo i2 = bottomPieces[i];
                player.GameBoard.MovePiece(i2.Piece, i2.X, i2.Y, i2.X, i2.Y - 1);
            }
            return topPieces.Count + bottomPieces.Count;
        }
    }

    /// <summary>
    /// Snapshot of a piece and the cell it held when its line was collected, used as the move
    /// source.
    /// </summary>
    public class PieceInfo
    {
        public IGamePiece Piece;
        public int X;
        public int Y;

        public PieceInfo(IGamePiece g, int x, int y)
        {
            this.Piece = g;
            this.X = x;
            this.Y = y;
        }
    }
}
