/*
 * Keeps a first-in, first-out list of upcoming pieces. It raises an event after each enqueue, pop
 * and clear so that listeners can mirror the queue's contents.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Pelrabex
{
	public class GamePieceQueue
	{
		#region Private Members

		private List<IGamePiece> m_Queue;

		#endregion

		#region Constructor

		public GamePieceQueue()
		{
			m_Queue = new List<IGamePiece>();
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Takes the front piece and removes it before notifying, so handlers already see the
		/// shortened queue. On an empty queue, ElementAt throws ArgumentOutOfRangeException and no
		/// event fires.
		/// </summary>
		public IGamePiece Pop()
		{
			IGamePiece returnPiece = m_Queue.ElementAt(0);
			m_Queue.RemoveAt(0);
			if (PiecePopped != null)
			{
				PiecePopped(this, new GamePiecePoppedEventArgs(returnPiece));
			}
			return returnPiece;
		}

		public void Enqueue(IGamePiece piece)
		{
			m_Queue.Add(piece);
			if (PieceEnqueued != null)
			{
				PieceEnqueued(this, new GamePieceEnqueuedEventArgs(piece));
			}
		}

		public void Clear()
		{
			m_Queue.Clear();
			if (PiecesCleared != null)
			{
				PiecesCleared(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Joins the pieces with ", " and leaves no trailing separator. Three pieces A, B and C
		/// give "A, B, C", and an empty queue gives an empty string.
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder();
			if (m_Queue.Count >= 1)
			{
				for (int i = 0; i < m_Queue.Count - 1; i++)
				{
					sb.Append(string.Format("{0}, ", m_Queue[i].ToString()));
				}
				sb.Append(m_Queue[m_Queue.Count - 1].ToString());
			}

			return sb.ToString();
		}

		#endregion

		#region Events

		public event EventHandler<GamePieceEnqueuedEventArgs> PieceEnqueued;
		public event EventHandler<GamePiecePoppedEventArgs> PiecePopped;
		public event EventHandler<EventArgs> PiecesCleared;

		#endregion
    }
}
