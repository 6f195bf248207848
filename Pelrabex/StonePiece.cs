/*
 * A colourless blocker piece. It has value 0, has no piece types, matches no colour, and shows as
 * "# ". Its setters discard what they are given.
 */
using System.Collections.Generic;

namespace Pelrabex
{
    public class StonePiece : IGamePiece
    {
        #region IGamePiece Members

        public int NumberValue
        {
            get { return 0; }
            // Assignments are discarded, so the value is always 0.
            set { }
        }

        public string PieceName
        {
            get { return "Stone"; }
        }

        public string PieceAbbrev
        {
            get { return "# "; }
        }

        public IEnumerable<GamePieceEnum> PieceTypes
        {
            get{ return s_EmptyList; }
        }

        /// <summary>
        /// One shared list is returned by every stone. Code that changes it would change it for all
        /// stones.
        /// </summary>
        static List<GamePieceEnum> s_EmptyList = new List<GamePieceEnum>();

	    public bool WillMatchPiece(GamePieceEnum colorType)
	    {
	        return false;
	    }

        #region IPieceItem Members
        public PowerUpEnum AttachedItem
        {
            get { return PowerUpEnum.None; }
            // Discards the item, so attaching a power-up to a stone has no effect.
            set {  }
        }

        public bool AttachedItemHandled
        {
            get;
            set;
        }
        #endregion
        #endregion
        public override string ToString()
        {
            return PieceAbbrev;
        }
    }
}
