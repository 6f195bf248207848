/*
 * Represents a piece carrying two colours that matches either of them. The constructor orders the
 * pair by enum value, so both argument orders build the same piece. It also derives a full name
 * and a two-letter abbreviation, which is also its ToString text.
 */
using System;
using System.Collections.Generic;

namespace Pelrabex
{
    public class MultiColorGamePiece : IGamePiece
    {
        private List<GamePieceEnum> m_PieceTypes;
        public MultiColorGamePiece(GamePieceEnum firstType, GamePieceEnum secondType)
        {
            this.m_PieceTypes = new List<GamePieceEnum>();
            if (firstType > secondType)
            {
                GamePieceEnum temp = firstType;
                firstType = secondType;
                secondType = temp;
            }
            this.m_PieceTypes.Add(firstType);
            this.m_PieceTypes.Add(secondType);

            this.PieceName = String.Format("{0}_{1}", firstType.ToString(), secondType.ToString());
            // Takes the first letter of each enum name, so Red and Yellow give RY when Red has the
            // lower enum value.
            this.PieceAbbrev = String.Format("{0}{1}", firstType.ToString()[0], secondType.ToString()[0]);
        }

        public int NumberValue
        {
            get;
            set;
        }

        public string PieceName
        {
            get;
            private set;
        }

        public string PieceAbbrev
        {
            get;
            private set;
        }

        public IEnumerable<GamePieceEnum> PieceTypes
        {
            get { return m_PieceTypes; }
        }

        public PowerUpEnum AttachedItem
        {
            get;
            set;
        }

        public bool AttachedItemHandled
        {
            get;
            set;
        }

        /// <summary>
        /// True when either stored colour equals colorType.
        /// </summary>
        public bool WillMatchPiece(GamePieceEnum colorType)
        {
            for (int i = 0; i < m_PieceTypes.Count; i++)
            {
                if (m_PieceTypes[i] == colorType)
                    return true;
            }
            return false;
        }

        public override string ToString()
        {
            return PieceAbbrev;
        }
    }
}
