/*
 * Moves pieces for a command-piece activation by rotating the occupied cells of the 2x2 block
 * whose top-left corner is the given cell. It gathers the block's pieces first and records one
 * statistic per activation, recording primary as clockwise and secondary as counter-clockwise. It
 * then steps each gathered piece one corner around the block and asks the player to check for
 * solved pieces. The number of gathered pieces is returned to the caller.
 */
using System.Collections.Generic;

namespace Pelrabex
{
	public class PieceRotatingMover : IPieceMover
	{
		#region IPieceMover Members

		public int CommandPieceActivated(IGameEngine gameEngine, Player player, int x, int y, 
             PieceActivationType action)
		{
			// All pieces are collected before any moves. Each PieceInfo keeps the piece's starting
			// cell, so every move is worked out from the original layout even while the board is
			// changing.
			var pieces = GetRotationPieces(player, x, y);

			// With no pieces in the block, nothing is recorded, nothing moves and zero is
			// returned.
			if (pieces.Count > 0)
			{
				var statEngine = gameEngine.StatisticEngine;

				if (action == PieceActivationType.Primary)
				{
					// Not entirely accurate- Rotation won't always happen, 
					// however this statistic only shows the number of rotations
					// available.
					statEngine.Add("CommandPiece/ClockwiseRotation", -1);
				}
				else if (action == PieceActivationType.Secondary)
				{
					statEngine.Add("CommandPiece/CounterClockwiseRotation", -1);
				}

				foreach (PieceInfo pi in pieces)
				{
					if (action == PieceActivationType.Primary)
					{
						RotatePiece(player, x, y, pi, false);
					}
					else if (action == PieceActivationType.Secondary)
					{
						RotatePiece(player, x, y, pi, true);
					}
				}

				// Runs once, after every move, so the check sees the finished rotation and not a
				// half-moved block.
				player.CheckForSolvedPieces();
			}

			return pieces.Count;
		}

		#endregion

		#region Private Members

		private void AddPieceToList(List<PieceInfo> pieces, Player player, int x, int y)
		{
			IGamePiece piece = player.GameBoard[x, y];
			// Only occupied cells are recorded, so a block with empty cells rotates just the
			// pieces it has.
			if (piece != null)
			{
				pieces.Add(new PieceInfo(piece, x, y));
			}
		}

		/// <summary>
		/// Finds eligible pieces based on the X, Y coordinate of the CommandPiece
		/// </summary>
		private List<PieceInfo> GetRotationPieces(Player player, int commandRowX, int commandRowY)
		{
			var pieces = new List<PieceInfo>();

			AddPieceToList(pieces, player, commandRowX, commandRowY);
			AddPieceToList(pieces, player, commandRowX, commandRowY + 1);
			AddPieceToList(pieces, player, commandRowX + 1, commandRowY);
			AddPieceToList(pieces, player, commandRowX + 1, commandRowY + 1);
			
			return pieces;
		}

		/// <summary>
		/// Rotates this piece around the center, based on the CommandPiece X, Y coordinates.
		/// </summary>
		private void RotatePiece(Player player, int cx, int cy, PieceInfo pi, 
			bool counterClockWise)
		{
			// The offsets from the top-left cell pick the corner. Any pair other than the three
			// tested ones falls to the last branch, which (0,0) takes. As a clockwise example with
			// the command cell at (3,4): (4,5) moves to (3,5), (4,4) to (4,5), (3,5) to (3,4), and
			// (3,4) to (4,4).
			int deltaX = pi.X - cx;
			int deltaY = pi.Y - cy;

			if (!counterClockWise)
			{
				if (deltaX == 1 && deltaY == 1)
				{
					player.GameBoard.MovePiece(pi.Piece, pi.X, pi.Y, pi.X - 1, pi.Y);
				}
				else if (deltaX == 1 && deltaY == 0)
				{
					player.GameBoard.MovePiece(pi.Piece, pi.X, pi.Y, pi.X, pi.Y + 1);
				}
				else if (deltaX == 0 && deltaY == 1)
				{
					player.GameBoard.MovePiece(pi.Piece, pi.X, pi.Y, pi.X, pi.Y - 1);
				}
				else
				{
					player.GameBoard.MovePiece(pi.Piece, pi.X, pi.Y, pi.X + 1, pi.Y);
				}
			}
			else
			{
				// Each step reverses its clockwise counterpart: (1,1) goes to y-1, (1,0) to x-1,
				// (0,1) to x+1, and (0,0) to y+1.
				if (deltaX == 1 && deltaY == 1)
				{
					player.GameBoard.MovePiece(pi.Piece, pi.X, pi.Y, pi.X, pi.Y - 1);
				}
				else if (deltaX == 1 && deltaY == 0)
				{
					player.GameBoard.MovePiece(pi.Piece, pi.X, pi.Y, pi.X - 1, pi.Y);
				}
				else if (deltaX == 0 && deltaY == 1)
				{
					player.GameBoard.MovePiece(pi.Piece, pi.X, pi.Y, pi.X + 1, pi.Y);
				}
				else
				{
					player.GameBoard.MovePiece(pi.Piece, pi.X, pi.Y, pi.X, pi.Y + 1);
				}
			}
		}

		
        #endregion
    }
}
