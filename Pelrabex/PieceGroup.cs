using System;
using System.Collections.Generic;

namespace Pelrabex
{
    /// <summary>
    /// An ordered list of pieces with a parallel list of their board coordinates. Index i in both
    /// lists refers to the same piece, and every add keeps them the same length.
    /// </summary>
    public class PieceGroup
    {
        public PieceGroup( int groupId )
        {
            GroupId = groupId;
            m_PieceList = new List<IGamePiece>();
            m_PieceCoords = new List<Coord>();
            averageIsDirty = true;
        }

        /// <summary>
        /// returns the group's numbers ID.  This is useful for checking that you are always combining pieces that
        /// belong to their own group (when you've found them and are using proper methods to move them around).
        /// </summary>
        public int GroupId { get; private set; }

        public void AddPiece( IGamePiece g, int boardX, int boardY )
        {
            m_PieceList.Add( g );
            m_PieceCoords.Add( new Coord( boardX, boardY ) );
            // Marks the cached average as stale so the next read recomputes it.
            averageIsDirty = true;
        }

        /// <summary>
        /// The piece list for this group, representing it's pieces and their order.
        /// </summary>
        public IEnumerable<IGamePiece> PieceList
        {
            get { return m_PieceList; }
        }

        /// <summary>
        /// calculates and returns the total number of points for this group.
        /// </summary>
        /// <param name="pointBase"></param>
        /// <param name="overPointsBase"></param>
        /// <returns></returns>
        public int CalculateGroupPoints( int pointBase, int overPointsBase )
        {
            // determine the amount to award.
            if( m_PieceList.Count > Constants.NumPiecesForPoints )
            {
                // Pieces up to NumPiecesForPoints earn pointBase each and the rest earn
                // overPointsBase each. If the threshold were 4, six pieces with bases 10 and 15
                // would give 4*10 + 2*15 = 70.
                int remainder = m_PieceList.Count - Constants.NumPiecesForPoints;
                return ( Constants.NumPiecesForPoints * pointBase ) + ( ( remainder ) * overPointsBase );
            }
            else
                return ( m_PieceList.Count * pointBase );
        }

        public void AddPieces( PieceGroup groupToAdd )
        {
            for( int i = 0; i < groupToAdd.Count; i++ )
            {
                // The other group's coordinates are copied in the same order, so the lists stay
                // parallel. The source group itself is left unchanged.
                m_PieceList.Add( groupToAdd[i] );
                m_PieceCoords.Add( groupToAdd.m_PieceCoords[i] );
            }
            averageIsDirty = true;
        }

        /// <summary>
        /// Returns the distinct piece types in this piece group.
        /// -- useful for calculating statistics.
        /// </summary>
        public IEnumerable<GamePieceEnum> GroupTypes
        {
            get
            {
                // Lists each distinct type once, in first-seen order. A piece with several types
                // contributes each of them.
                List<GamePieceEnum> gpl = new List<GamePieceEnum>();

                // loop through our pieces, keeping track of primary types.
                foreach( IGamePiece piece in m_PieceList )
                {
                    foreach( GamePieceEnum pe in piece.PieceTypes )
                    {
                        if( !gpl.Contains( pe ) )
                            gpl.Add( pe );
                    }
                }

                return gpl;
            }
        }

        /// <summary>
        /// the pieces in this group.
        /// </summary>
        private List<IGamePiece> m_PieceList;

        /// <summary>
        /// returns the piece at the given index in this group.
        /// </summary>
        public IGamePiece this[int index]
        {
            get { return m_PieceList[index]; }
        }

        public int Count
        {
            get { return m_PieceList.Count; }
        }

        private bool averageIsDirty = true;

        private void CalculateAverageBoardPosition()
        {
            // Integer division truncates, so X coordinates 1 and 2 average to 1. An empty group
            // falls back to (4, 4).
            if( Count > 0 )
            {
                int totalX = 0, totalY = 0;
                for( int i = 0; i < m_PieceCoords.Count; i++ )
                {
                    totalX += m_PieceCoords[i].X;
                    totalY += m_PieceCoords[i].Y;
                }

                // find the average position.
                m_AverageBoardPos = new Coord( totalX / this.Count, totalY / this.Count );
            }
            else
                m_AverageBoardPos = new Coord( 4, 4 );
        }

        private Coord m_AverageBoardPos;
        public Coord AverageBoardPos
        {
            get
            {
                if( averageIsDirty )
                {
                    CalculateAverageBoardPosition();
                    averageIsDirty = false;
                }
                // This is the cached Coord instance. Coord is a mutable class, so changing its
                // fields changes the cached average until the next add.
                return m_AverageBoardPos;
            }
        }

        public int AverageBoardX
        {
            get { return AverageBoardPos.X; }
        }
        public int AverageBoardY
        {
            get { return AverageBoardPos.Y; }
        }

        /// <summary>
        /// the game board position of exery piece in the group.
        /// </summary>
        private List<Coord> m_PieceCoords;
    }

    public class Coord
    {
        public int X, Y;
        public Coord( int x, int y )
        {
            this.X = x;
            this.Y = y;
        }
    }
}
