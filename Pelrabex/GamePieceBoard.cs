/*
 * Stores one player's grid of game pieces and announces each change through events. Each cell
 * holds a list, but the indexer treats a cell as holding at most one piece. Adds, moves, destroys
 * and removals edit the lists and keep NumberOfPieces in step. Helpers find empty cells, clear the
 * board, and convert the board to and from a text form with two characters per cell, used for
 * logging and for setting up boards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelbeVan.Common;

namespace Pelrabex
{
    public class GamePieceBoard
    {
        public GamePieceBoard()
            : this(Constants.NumHorzPieces, Constants.NumVertPieces)
        {
        }

        /// <summary>
        /// The array is indexed [column, row], so width is the first dimension; each cell starts
        /// with an empty list, never null.
        /// </summary>
        public GamePieceBoard(int width, int height)
        {
            Pieces = new List<IGamePiece>[width, height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Pieces[x, y] = new List<IGamePiece>();
                }
            }
        }

        private List<IGamePiece>[,] Pieces
        {
            get;
            set;
        }

        /// <summary>
        /// AddPiece, RemovePiece, DestroyPiece and ClearGameBoard change this count; MovePiece
        /// leaves it unchanged.
        /// </summary>
        public int NumberOfPieces
        {
            get;
            private set;
        }

        /* Pass in column (x), row (y) (NOT X,Y normally speaking) */
        public IGamePiece this[int x, int y]
        {
            get
            {
                // Single throws if a cell holds more than one piece, which can happen while a
                // multi-piece move is half applied.
                if (Pieces[x, y].Count > 0)
                    return Pieces[x, y].Single();
                else
                    return null;
            }
        }

        public int BoardWidth
        {
            get
            {
                return Pieces.GetLength(0);
            }
        }

        public int BoardHeight
        {
            get
            {
                return Pieces.GetLength(1);
            }
        }

        /// <summary>
        /// GamePieceRemoved is raised before the piece leaves the list, so handlers still find it
        /// in its cell; the count drops without checking that the cell holds g.
        /// </summary>
        public void RemovePiece(IGamePiece g, int x, int y)
        {
            NumberOfPieces--;
            OnGamePieceRemoved(g, x, y);
            Pieces[x, y].Remove(g);
        }

        protected void OnGamePieceRemoved(IGamePiece g, int x, int y)
        {
            if (GamePieceRemoved != null)
                GamePieceRemoved(this, new GamePieceRemovedEventArgs(g, x, y));
        }

        /// <summary>
        /// Null and pieces not in the given cell are ignored and leave the count untouched;
        /// otherwise the event fires before the list removal.
        /// </summary>
        public void DestroyPiece(IGamePiece g, int x, int y)
        {
            if (g != null)
            {
                if (Pieces[x, y].Contains(g))
                {
                    NumberOfPieces--;
                    OnGamePieceDestroyed(g, x, y);
                    Pieces[x, y].Remove(g);
                }
            }
        }

        /// <summary>
        /// Reads through the indexer, so an empty cell yields null and nothing happens.
        /// </summary>
        public void DestroyPieceAt(int x, int y)
        {
            IGamePiece g = this[x, y];
            DestroyPiece(g, x, y);
        }

        protected void OnGamePieceDestroyed(IGamePiece g, int x, int y)
        {
            if (GamePieceDestroyed != null)
                GamePieceDestroyed(this, new GamePieceDestroyedEventArgs(g, x, y));
        }

        public void AddPiece(IGamePiece g, int x, int y)
        {
            AddPiece(g, x, y, false);
        }

        /// <summary>
        /// The piece is stored and counted before GamePieceAdded fires, so handlers see the board
        /// already updated; penalty is only passed on in the event args.
        /// </summary>
        public void AddPiece(IGamePiece g, int x, int y, bool penalty)
        {
            NumberOfPieces++;
            Pieces[x, y].Add(g);
            OnGamePieceAdded(g, x, y, penalty);
        }

        protected void OnGamePieceAdded(IGamePiece g, int x, int y, bool penalty)
        {
            if (GamePieceAdded != null)
                GamePieceAdded(this, new GamePieceAddedEventArgs(g, x, y, penalty));
        }

        /// <summary>
        /// Scans row by row, left to right, and returns the first empty cell; on a full board both
        /// outputs are -1 and the result is false.
        /// </summary>
        public bool FindEmptyLocation(out int x, out int y)
        {
            for (int j = 0; j < Pieces.GetLength(1); j++)
            {
                for (int i = 0; i < Pieces.GetLength(0); i++)
                {
                    if (this[i, j] == null)
                    {
                        x = i;
                        y = j;
                        return true;
                    }
                }
            }
            x = y = -1;
            return false;
        }

        public bool FindRandomEmptyLocation(INumStream rand, out int x, out int y)
        {
            // Collects each empty cell, then picks one index with rand.Next(0, Count - 1); on a
            // full board it returns false with -1 outputs.
            List<int[]> emptyLocs = new List<int[]>();

            for (int j = 0; j < this.BoardHeight; j++)
            {
                for (int i = 0; i < this.BoardWidth; i++)
                {
                    if (Pieces[i, j].Count == 0)
                    {
                        int[] loc = new int[2];
                        loc[0] = i;
                        loc[1] = j;
                        emptyLocs.Add(loc);
                    }
                }
            }

            if (emptyLocs.Count > 0)
            {
                int val = rand.Next(0, emptyLocs.Count - 1);
                x = emptyLocs[val][0];
                y = emptyLocs[val][1];
                return true;
            }
            x = y = -1;
            return false;
        }

        /// <summary>
        /// Lists are emptied in place, and no per-piece events fire; GameBoardCleared is raised
        /// once, after the count is reset.
        /// </summary>
        public void ClearGameBoard()
        {
            for (int j = 0; j < this.BoardHeight; j++)
            {
                for (int i = 0; i < this.BoardWidth; i++)
                {
                    this.Pieces[i, j].Clear();
                }
            }
            NumberOfPieces = 0;

            OnGameBoardCleared();
        }

        protected void OnGameBoardCleared()
        {
            if (GameBoardCleared != null)
                GameBoardCleared(this, EventArgs.Empty);
        }

        public void MovePiece(IGamePiece g, int sx, int sy, int dx, int dy)
        {
            MovePiece(g, sx, sy, dx, dy, PieceMoveType.Normal);
        }

        /// <summary>
        /// The event fires before the lists change, so handlers see the piece still at (sx, sy).
        /// The destination is not checked, so it may end up holding two pieces. Null pieces are
        /// ignored.
        /// </summary>
        public void MovePiece(IGamePiece g, int sx, int sy, int dx, int dy, PieceMoveType type)
        {
            if (g != null)
            {
                if (GamePieceMoved != null)
                    GamePieceMoved(this, new GamePieceMovedEventArgs(g, sx, sy, dx, dy, type));

                Pieces[sx, sy].Remove(g);
                Pieces[dx, dy].Add(g);
            }
        }

        /// <summary>
        /// Writes a header of column labels, then one line per row that starts with R and the row
        /// number. Each cell shows the piece's text or '..', so a two-column row with one piece
        /// printing as XY reads 'R0: XY  .. '.
        /// </summary>
        public override string ToString()
        {
            StringBuilder buf = new StringBuilder();

            buf.Append("    ");
            for (int i = 0; i < BoardWidth; i++)
            {
                buf.Append(String.Format("C{0}  ", i));
            }
            buf.Append("\n");

            for (int j = 0; j < this.BoardHeight; j++)
            {
                buf.Append(String.Format("R{0}:", j));
                for (int i = 0; i < this.BoardWidth; i++)
                {
                    IGamePiece g = this[i, j];
                    if (g != null)
                    {
                        buf.Append(String.Format(" {0} ", g.ToString()));
                    }
                    else
                    {
                        buf.Append(" .. ");
                    }
                }
                buf.Append("\n");
            }
            buf.Append("\n");

            return buf.ToString();
        }

        public void TraceOutGameBoard()
        {
            Logs.GameLogic.Verbose("GameBoard:\n{0}\n", this);
        }

        /// <summary>
        /// Tokens are comma-separated and trimmed, then placed in row-major order: token i goes to
        /// column i % BoardWidth, row i / BoardWidth. On an 8-wide board, token 10 lands at column
        /// 2, row 1. A '..' token leaves the cell empty, and each other token raises
        /// GamePieceAdded.
        /// </summary>
        public void SetupBoardFromString(string piecesString)
        {
            string[] pieceList = piecesString.Split(',');

            for (int i = 0; i < pieceList.Length; i++)
            {
                pieceList[i] = pieceList[i].Trim();
                if (!pieceList[i].Equals(".."))
                {
                    AddPiece(GetPieceFromString(pieceList[i]), i % BoardWidth, i / BoardWidth);
                }
            }
        }

        /// <summary>
        /// A colour letter followed by '.' gives a solid piece, two colour letters give a
        /// multicolour piece, and '#.' gives stone; comparison is exact and case-sensitive.
        /// </summary>
        public IGamePiece GetPieceFromString(string type)
        {
            if (type.Equals("B."))
                return new SolidGamePiece(GamePieceEnum.Blue);
            else if (type.Equals("G."))
                return new SolidGamePiece(GamePieceEnum.Green);
            else if (type.Equals("P."))
                return new SolidGamePiece(GamePieceEnum.Purple);
            else if (type.Equals("R."))
                return new SolidGamePiece(GamePieceEnum.Red);
            else if (type.Equals("Y."))
                return new SolidGamePiece(GamePieceEnum.Yellow);
            else if (type.Equals("BG"))
                return new MultiColorGamePiece(GamePieceEnum.Blue, GamePieceEnum.Green);
            else if (type.Equals("BP"))
                return new MultiColorGamePiece(GamePieceEnum.Blue, GamePieceEnum.Purple);
            else if (type.Equals("BR"))
                return new MultiColorGamePiece(GamePieceEnum.Blue, GamePieceEnum.Red);
            else if (type.Equals("BY"))
                return new MultiColorGamePiece(GamePieceEnum.Blue, GamePieceEnum.Yellow);
            else if (type.Equals("GP"))
                return new MultiColorGamePiece(GamePieceEnum.Green, GamePieceEnum.Purple);
            else if (type.Equals("GR"))
                return new MultiColorGamePiece(GamePieceEnum.Green, GamePieceEnum.Red);
            else if (type.Equals("GY"))
                return new MultiColorGamePiece(GamePieceEnum.Green, GamePieceEnum.Yellow);
            else if (type.Equals("PR"))
                return new MultiColorGamePiece(GamePieceEnum.Purple, GamePieceEnum.Red);
            else if (type.Equals("PY"))
                return new MultiColorGamePiece(GamePieceEnum.Purple, GamePieceEnum.Yellow);
            else if (type.Equals("RY"))
                return new MultiColorGamePiece(GamePieceEnum.Red, GamePieceEnum.Yellow);
            else if (type.Equals("#."))
                return new StonePiece();
            // Any other token, including one with stray characters, gives null.
            return null;
        }

        public event EventHandler<EventArgs> GameBoardCleared;
        public event EventHandler<GamePieceRemovedEventArgs> GamePieceRemoved;
        public event EventHandler<GamePieceAddedEventArgs> GamePieceAdded;
        public event EventHandler<GamePieceMovedEventArgs> GamePieceMoved;
        public event EventHandler<GamePieceDestroyedEventArgs> GamePieceDestroyed;
    }
}
