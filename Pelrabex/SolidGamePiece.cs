/*
 * Single-type game piece. It holds one GamePieceEnum, reports it as the only entry in PieceTypes,
 * and WillMatchPiece matches only that same type. Its abbreviation, which ToString returns, is the
 * first character of the enum name followed by a space.
 */
using System.Collections.Generic;
using SelbeVan.Common;

namespace Pelrabex
{
    public class SolidGamePiece : IGamePiece
    {
        #region Local Members

        private GamePieceEnum m_PieceType;
        private List<GamePieceEnum> m_PieceList;

        #endregion

        #region Constructor
        public SolidGamePiece(GamePieceEnum pieceType)
        {
            m_PieceType = pieceType;
            m_PieceList = new List<GamePieceEnum>();
            m_PieceList.Add(pieceType);
            // For a type named Red this gives "R ", so types that share an initial print the same.
            PieceAbbrev = string.Format("{0} ", m_PieceType.ToString()[0]);
        }

        #endregion

        #region Properties
        public int NumberValue { get; set; }

        public string PieceAbbrev { get; private set; }

        public string PieceName
        {
            get { return m_PieceType.ToString(); }
        }

        public IEnumerable<GamePieceEnum> PieceTypes
        {
            get { return m_PieceList; }
        }

        public PowerUpEnum AttachedItem { get; set; }

        public bool AttachedItemHandled { get; set; }


        #endregion

        #region Abilities

        public bool WillMatchPiece(GamePieceEnum colorType)
        {
            return colorType == m_PieceType;
        }

        #endregion

        #region Debug

        public override string ToString()
        {
            return PieceAbbrev;
        }
        #endregion
    }
}
