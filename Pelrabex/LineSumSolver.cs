/*
 * Finds solved groups on a board by summing the number values of each row and then of each column.
 * A line whose sum lies strictly between two configured limits becomes a group of its occupied
 * cells. Rows are scanned first, so row groups get the lower IDs. A cell lying in both a
 * qualifying row and a qualifying column appears in two groups.
 */
using System.Collections.Generic;

namespace Pelrabex
{
    class LineSumSolver : IPuzzleSolver
	{
		#region Private Members

		private GamePieceBoard m_GameBoard;
		private int m_GroupID;

		#endregion

		public LineSumSolver(GamePieceBoard gameBoard)
		{
			this.m_GameBoard = gameBoard;
		}
		#region IPuzzleSolver Members

		public List<PieceGroup> FindSolvedPieceGroups()
		{
			var groups = new List<PieceGroup>();
			// IDs restart at zero on every call and are handed out in scan order by the two Add
			// methods.
			m_GroupID = 0;

			for (int y = 0; y < m_GameBoard.BoardHeight; y++)
			{
				int sum = 0;
				for (int x = 0; x < m_GameBoard.BoardWidth; x++)
				{
					// Empty cells add nothing, so a line with no pieces sums to zero.
					if (m_GameBoard[x, y] != null)
					{
						sum += m_GameBoard[x, y].NumberValue;
					}
				}
				// Both bounds are exclusive: a sum exactly equal to MinSum or MaxSum does not
				// qualify.
				if (sum > Constants.LineSumSolver.MinSum && sum < Constants.LineSumSolver.MaxSum)
				{
					groups.Add(AddHorizontalLine(y));
				}
			}

			for (int x = 0; x < m_GameBoard.BoardWidth; x++)
			{
				int sum = 0;
				for (int y = 0; y < m_GameBoard.BoardHeight; y++)
				{
					if (m_GameBoard[x, y] != null)
					{
						sum += m_GameBoard[x, y].NumberValue;
					}
				}
				if (sum > Constants.LineSumSolver.MinSum && sum < Constants.LineSumSolver.MaxSum)
				{
					groups.Add(AddVerticalLine(x));
				}
			}

			return groups;
		}

		private PieceGroup AddVerticalLine(int x)
		{
			var group = new PieceGroup(m_GroupID++);
			for (int y = 0; y < m_GameBoard.BoardHeight; y++)
			{
				if (m_GameBoard[x, y] != null)
				{
					group.AddPiece(m_GameBoard[x, y], x, y);
				}
			}
			return group;
		}

		private PieceGroup AddHorizontalLine(int y)
		{
			var group = new PieceGroup(m_GroupID++);
			for (int x = 0; x < m_GameBoard.BoardWidth; x++)
			{
				if (m_GameBoard[x, y] != null)
				{
					group.AddPiece(m_GameBoard[x, y], x, y);
				}
			}
			return group;
		}


		public void TraceOutPieceGroups()
		{
			
		}

		public List<PieceGroup> FindSubGroupsAfterSolve(PieceGroup solvedGroup)
		{
			// Don't think we have any.
			return null;
		}

		#endregion
	}
}
