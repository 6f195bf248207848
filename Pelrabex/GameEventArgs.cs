/*
 * Defines the event payloads for piece, queue and group activity. Piece payloads share an abstract
 * base that holds the piece. The changed, added, removed and destroyed payloads add one board
 * cell, the moved payload adds a start cell, a target cell and a move kind, and the queue payloads
 * carry only the piece. Group payloads wrap SolvedGroupInfo values, and the bonus payload pairs a
 * message with points. Every property has a private or protected setter and is assigned in a
 * constructor.
 */
using System;


namespace Pelrabex
{
    /// <summary>
	/// EventArgs for BoardPiece Events.
	/// </summary>
	public abstract class GamePieceEventArgs : EventArgs
	{
		#region Constructor

		protected GamePieceEventArgs()
		{}

		#endregion

		#region Properties

		/// <summary>
		/// The protected setter lets each derived constructor assign the piece. The base never sets
		/// it, so it stays null unless a subclass does.
		/// </summary>
		public IGamePiece Piece
		{
			get;
			protected set;
		}

		#endregion
	}

	public class GamePieceChangedEventArgs : GamePieceEventArgs
	{
		#region Constructor

		public GamePieceChangedEventArgs(IGamePiece piece, int x, int y)
		{
			this.Piece = piece;
			this.X = x;
			this.Y = y;
		}

		#endregion

		#region Properties

		public int X
		{
			get;
			private set;
		}

		public int Y
		{
			get;
			private set;
		}

		#endregion
	}

	/// <summary>
	/// Adds no data of its own. The separate type is what lets a handler tell a destruction apart
	/// from other changes at the same cell.
	/// </summary>
	public class GamePieceDestroyedEventArgs : GamePieceChangedEventArgs
	{
		#region Constructor

		public GamePieceDestroyedEventArgs(IGamePiece piece, int x, int y)
			: base(piece, x, y)
		{}

		#endregion
	}

	/// <summary>
	/// BoardPieceAddedEvent
	/// </summary>
	public class GamePieceAddedEventArgs : GamePieceChangedEventArgs
	{
		#region Constructor

		/// <summary>
		/// This form marks the piece as an ordinary addition. The four-argument overload is the
		/// only way to flag a penalty piece.
		/// </summary>
		public GamePieceAddedEventArgs(IGamePiece piece, int x, int y)
			: base(piece, x, y)
		{
			IsPenalty = false;
		}

		public GamePieceAddedEventArgs(IGamePiece piece, int x, int y, bool penalty)
			:base(piece, x, y)
		{
			IsPenalty = penalty;
		}

		#endregion

		#region Properties

		public bool IsPenalty
		{
			get;
			private set;
		}
		#endregion
	}

	/// <summary>
	/// BoardPieceRemovedEvent
	/// </summary>
	public class GamePieceRemovedEventArgs : GamePieceChangedEventArgs
	{
		#region Constructor

		public GamePieceRemovedEventArgs(IGamePiece piece, int x, int y)
			: base(piece, x, y)
		{ }

		#endregion
	}

	public class GamePieceMovedEventArgs : GamePieceEventArgs
	{
		#region Constructor

		/// <summary>
		/// The first coordinate pair is the cell the piece leaves and the second the cell it
		/// enters. For example, a move from (2,3) to (1,3) gives SX=2, SY=3, DX=1, DY=3.
		/// </summary>
		public GamePieceMovedEventArgs(IGamePiece piece, int sx, int sy,
			int dx, int dy, PieceMoveType type)
		{
			this.Piece = piece;
			this.MoveType = type;
			this.SX = sx;
			this.SY = sy;
			this.DX = dx;
			this.DY = dy;
		}

		/// <summary>
		/// Defaults the move kind to Normal. Only the full constructor can record Randomize.
		/// </summary>
		public GamePieceMovedEventArgs(IGamePiece piece, int sx, int sy,
			int dx, int dy) : this(piece, sx, sy, dx, dy, PieceMoveType.Normal)
		{}

		#endregion

		#region Properties

		public int SX
		{
			get;
			private set;
		}
		public int SY
		{
			get;
			private set;
		}
		public int DX
		{
			get;
			private set;
		}
		public int DY
		{
			get;
			private set;
		}

		public PieceMoveType MoveType
		{
			get;
			private set;
		}

		#endregion
	}

	/// <summary>
	/// EventArgs raised when a piece is added to the piece queue.
	/// </summary>
	public class GamePieceEnqueuedEventArgs : GamePieceEventArgs
	{
		#region Constructor

		public GamePieceEnqueuedEventArgs(IGamePiece piece)
		{
			this.Piece = piece;
		}

		#endregion
	}

	/// <summary>
	/// EventArgs raised when a piece is taken from the piece queue.
	/// </summary>
	public class GamePiecePoppedEventArgs : GamePieceEventArgs
	{
		#region Constructor

		public GamePiecePoppedEventArgs(IGamePiece piece)
		{
			this.Piece = piece;
		}

		#endregion
	}

    public class GroupAndSubGroupsDestroyedEventArgs : EventArgs
    {
        /// <summary>
        /// Because subGroups is a params array, calling with just a main group gives an empty,
        /// non-null SubGroups array. Only an explicit null argument leaves it null.
        /// </summary>
        public GroupAndSubGroupsDestroyedEventArgs(SolvedGroupInfo mainGroup, string message,
            params SolvedGroupInfo[] subGroups)
        {
            MainGroup = mainGroup;
            SubGroups = subGroups;
            Message = message;
        }

        /// <summary>
        /// Leaves Message as an empty string rather than null.
        /// </summary>
        public GroupAndSubGroupsDestroyedEventArgs(SolvedGroupInfo mainGroup,
            params SolvedGroupInfo[] subGroups) : this(mainGroup, string.Empty, subGroups)
        {}

        public SolvedGroupInfo MainGroup
        {
            get;
            private set;
        }

        public SolvedGroupInfo[] SubGroups
        {
            get;
            private set;
        }

        public string Message 
        {
            get;
            private set;
        }
    }

    public class PieceGroupDestroyedEventArgs : EventArgs
    {
        public PieceGroupDestroyedEventArgs(SolvedGroupInfo groupInfo)
        {
            SolvedGroup = groupInfo;
        }

        public SolvedGroupInfo SolvedGroup
        {
            get;
            private set;
        }
    }
    
    /// <summary>
    /// Gives information about what bonus points were scored.
    /// </summary>
    public class BonusPointsEventArgs : EventArgs
    {
        /// <summary>
        /// Points is stored as given, so the value the sender computes, including zero, reaches
        /// handlers unchanged.
        /// </summary>
        public BonusPointsEventArgs(string msg, int score)
        {
            Message = msg;
            Points = score;
        }

        public string Message
        {
            get;
            private set;
        }

        public int Points
        {
            get;
            private set;
        }
    }
}
