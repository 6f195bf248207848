using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelbeVan.Common;

namespace Pelrabex
{
    /// <summary>
    /// Finds groups of matching, orthogonally connected pieces with a flood fill. After a solve, it
    /// finds the groups fully enclosed by the solved group. FindSubGroupsAfterSolve reads the visit
    /// info and groups left by the last FindSolvedPieceGroups call, so it has to run before the
    /// board changes.
    /// </summary>
    public class PieceGroupChecker : IPuzzleSolver
    {
        #region Local Classes

        private class VisitInfo
        {
            public bool Visited;
            public int GroupID;
        }

        #endregion

        #region Member variables

        private GamePieceBoard m_GameBoard;
        private Dictionary<int, PieceGroup> m_Groups;
        private VisitInfo[, ] m_PieceVisitInfo;
        private int m_numPiecesVisited = 0;
        int m_Height, m_Width;
        int currentGroupID; // used only when this thing is finding groups.

        // ENCLOSED GROUP STUFF
        private VisitInfo[, ] m_SuperGroupVisitInfo;
        private Dictionary<int, int> m_SuperGroups;
        private int m_MainGroupID; // The group we're testing around
        private int m_CurrentSuperGroupID; // used when finding super groups.
        #endregion

        #region Interface Methods

        public PieceGroupChecker(GamePieceBoard gameBoard, IStatisticEngine statEngine)
        {
            m_Groups = new Dictionary<int, PieceGroup>();
            m_SuperGroups = new Dictionary<int, int>();
            m_GameBoard = gameBoard;
            m_Width = gameBoard.BoardWidth;
            m_Height = gameBoard.BoardHeight;

            // setup storage of visited info stuff.
            m_PieceVisitInfo = new VisitInfo[m_Width, m_Height];
            for (int j = 0; j < m_Height; ++j)
            {
                for (int i = 0; i < m_Width; ++i)
                {
                    m_PieceVisitInfo[i, j] = new VisitInfo();
                }
            }
        }

        public List<PieceGroup> FindSolvedPieceGroups()
        {
            m_numPiecesVisited = 0;
            m_Groups.Clear();

            // reset stuff
            int j, i;
            for (j = 0; j < m_Height; ++j)
            {
                for (i = 0; i < m_Width; ++i)
                {
                    m_PieceVisitInfo[i,j].GroupID = -1;
                    m_PieceVisitInfo[i,j].Visited = false;
                }
            }

            // IDs start at 1, so they never clash with -1, which marks a cell that belongs to no
            // group.
            currentGroupID = 1;

            for (int y = 0; y < m_Height; ++y)
            {
                for (int x = 0; x < m_Width; ++x)
                {
                    // create new group for each one if we haven't already visited it.
                    if (!m_PieceVisitInfo[x,y].Visited)
                    {
                        IGamePiece p = m_GameBoard[x, y];
                        if (p != null)
                        {
                            PieceGroup pg = new PieceGroup(currentGroupID);
                            m_Groups.Add(currentGroupID, pg);
                            // The seed piece is added and labelled here. WalkPiece then reaches it
                            // as currentPiece == piece and only marks it visited.
                            pg.AddPiece(p, x, y);
                            m_PieceVisitInfo[x, y].GroupID = currentGroupID;
                            WalkPiece(x, y, p);
                            currentGroupID++;
                        }
                        else
                        {
                            m_PieceVisitInfo[x,y].Visited = true;
                        }
                    }
                }
            }

            return m_Groups.Values.ToList();
        }

        /// <summary>
        /// Recursive fill from (i, j). Every cell is compared against the seed piece passed in, not
        /// against the neighbour it was reached from. Recursion depth can reach the number of board
        /// cells.
        /// </summary>
        public void WalkPiece(int i, int j, IGamePiece piece)
        {
            if (i < 0 || i > m_Width - 1)
                return;

            if (j < 0 || j > m_Height - 1)
                return;

            // Do the check stuff
            if (piece == null)
            {
                m_PieceVisitInfo[i, j].Visited = true;
                return;
            }

            IGamePiece currentPiece = m_GameBoard[i, j];

            if (currentPiece != null)
            {
                bool pieceMatches = false;

                // find out if we're a matching piece.
                for (int k = 0; k < currentPiece.PieceTypes.Count(); ++k)
                {
                    if (piece.WillMatchPiece(currentPiece.PieceTypes.ElementAt(k)))
                    {
                        pieceMatches = true;
                    }
                }

                if (pieceMatches)
                {
                    // if we haven't visited already then go onto the group we're checkin.
                    if (!m_PieceVisitInfo[i, j].Visited)
                    {
                        // mark this piece as visited.
                        m_PieceVisitInfo[i, j].Visited = true;

                        // Visited is set before recursing, so the four calls below cannot loop
                        // back into this cell.
                        if (currentPiece != piece)
                        {
                            // add it to the group.
                            m_Groups[currentGroupID].AddPiece(currentPiece, i, j);
                            m_PieceVisitInfo[i, j].GroupID = currentGroupID;
                        }

                        //otherwise, we weren't adding to a piece that we were already adding - so don't add.

                        // do each direction still.
                            WalkPiece(i - 1, j, piece);
                            WalkPiece(i, j - 1, piece);
                            WalkPiece(i, j + 1, piece);
                            WalkPiece(i + 1, j, piece);
                    }
                    else // if already visited..
                    {
                        // see what group it belongs to.
                        int pieceGrp = m_PieceVisitInfo[i,j].GroupID;
                        // The cell matches but was already claimed by an earlier seed, so that
                        // whole group is merged into the current one. A cell already visited by
                        // the current group simply ends the walk here.
                        if (pieceGrp != currentGroupID)
                        {
                            // add this whole other group onto the currently group.
                            m_Groups[currentGroupID].AddPieces(m_Groups[pieceGrp]);
                            Logs.GameLogic.Verbose("On group {0}, removing {1}", currentGroupID, pieceGrp);

                            // and remove it.
                            m_Groups.Remove(pieceGrp);
                            
                            // and unify all the pieces that belong to that group.
                            for (int k = 0; k < m_Height; ++k)
                            {
                                // Every cell of the removed group is relabelled. Later lookups of
                                // m_Groups by a cell's GroupID rely on no cell still holding the
                                // removed ID.
                                for (int l = 0; l < m_Width; ++l)
                                {
                                    if (m_PieceVisitInfo[l, k].GroupID == pieceGrp)
                                    {
                                        m_PieceVisitInfo[l, k].GroupID = currentGroupID;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // piece types don't match.. so we don't need to keep going.
            return;
        }

        public void TraceOutPieceGroups()
        {
            // The string is only built when verbose logging is enabled.
            if ((int)Logs.GameLogic.SeverityLevel >= (int)Log.Severity.Verbose)
            {
                var strBuilder = new StringBuilder();
                strBuilder.Append("PieceGroups:\n");
                foreach (var pp in m_Groups.Values)
                {
                    strBuilder.AppendFormat("PieceGroup {0}", pp.GroupId);
                    for (int i = 0; i < pp.Count; ++i)
                    {
                        strBuilder.AppendFormat("{0}, ", pp[i].ToString());
                    }

                    strBuilder.Append("\n");
                }

                Logs.GameLogic.Verbose(strBuilder.ToString());
            }
        }

        public void TraceOutPieceGroup(PieceGroup pg)
        {
            if ((int)Logs.GameLogic.SeverityLevel >= (int)Log.Severity.Verbose)
            {
                var strBuilder = new StringBuilder();
                strBuilder.AppendFormat("PieceGroup {0}", pg.GroupId);
                for (int i = 0; i < pg.Count; ++i)
                {
                    strBuilder.AppendFormat("{0}, ", pg[i].ToString());
                }

                strBuilder.Append("\n");

                Logs.GameLogic.Verbose(strBuilder.ToString());
            }
        }

        /// <summary>
        /// Returns the piece groups that the solved group cuts off from every board edge, or null
        /// when there are none.
        /// </summary>
        public List<PieceGroup> FindSubGroupsAfterSolve(PieceGroup solvedGroup)
        {
            // create storage.
            m_SuperGroupVisitInfo = new VisitInfo[m_Width, m_Height];
            // Fresh storage is made on each call. Cells of the solved group are never given a
            // region, so their GroupID stays 0. No region uses 0, because region IDs start at 1.
            for (int j = 0; j < m_Height; ++j)
            {
                for (int i = 0; i < m_Width; ++i)
                {
                    m_SuperGroupVisitInfo[i, j] = new VisitInfo();
                }
            }

            m_MainGroupID = solvedGroup.GroupId;

            // find super groups
            FindEnclosedGroups();

            // and trace out information for them
            TraceOutSuperGroupVisitInfo();

            // determine if the super groups have the flag of hitting the wall.
            Dictionary<int, bool> superGroupsEdgeHit = new Dictionary<int, bool>();
            // Every region that holds a piece group starts unflagged. -1 can appear as a key,
            // because groups that were never reached, such as the solved group itself, keep -1.
            foreach (int id in m_SuperGroups.Keys) // iterate through all of the piece group IDs
            {
                if (!superGroupsEdgeHit.ContainsKey(m_SuperGroups[id]))
                {
                    superGroupsEdgeHit.Add(m_SuperGroups[id], false); // add each super group..
                }
            }

            // now find out which super groups hit the edge of the game.
            for (int i = 0; i < m_Width; ++i)
            {
                // top and bottom
                SetSuperGroupPosAsEdgeHit(i, 0, superGroupsEdgeHit);
                SetSuperGroupPosAsEdgeHit(i, m_Height - 1, superGroupsEdgeHit);
            }

            // Rows 0 and m_Height - 1, including the corners, are covered by the loop above, so
            // this loop only visits the inner rows.
            for (int j = 1; j < m_Height - 1; ++j)
            {
                // left and right
                SetSuperGroupPosAsEdgeHit(0, j, superGroupsEdgeHit);
                SetSuperGroupPosAsEdgeHit(m_Width - 1, j, superGroupsEdgeHit);
            }
            
            // the ones that don't have the flag are free to be dropped.
            List<PieceGroup> enclosedPGs = null;
            foreach (int id in m_SuperGroups.Keys) // iterate through all of the piece group IDs
            {
                var superGroupId = m_SuperGroups[id];
                // A region that touches any edge is not enclosed. Groups left at -1 belong to no
                // region.
                if (superGroupId != -1 && !superGroupsEdgeHit[superGroupId])
                {
                    if (enclosedPGs == null)
                        enclosedPGs = new List<PieceGroup>();
                    enclosedPGs.Add(m_Groups[id]);
                }
            }

            // Null is returned rather than an empty list when nothing is enclosed.
            return enclosedPGs;
        }

        void SetSuperGroupPosAsEdgeHit(int i, int j, Dictionary<int, bool> superGroupsEdgeHit)
        {
            // Cells of the solved group hold 0, which is never a key, so they flag nothing.
            var superGroupId = m_SuperGroupVisitInfo[i, j].GroupID;
            if (superGroupsEdgeHit.ContainsKey(superGroupId))
                superGroupsEdgeHit[superGroupId] = true;
        }

        #endregion

        #region Find Enclosed Groups
        /// <summary>
        /// Splits the board into regions of cells outside the solved group and maps each piece
        /// group to the region it lies in. Groups start unassigned at -1.
        /// </summary>
        public void FindEnclosedGroups()
        {
            // no mutex locks because this assumes that the piece groups won't be changed
            // while anything is going within this.

            // make sure there's just one super group per piece group

            m_SuperGroups.Clear();
            foreach (int pieceGroupId in m_Groups.Keys)
            {
                m_SuperGroups.Add(m_Groups[pieceGroupId].GroupId, -1);
            }

            m_CurrentSuperGroupID = 0;

            int j, i;
            for (j = 0; j < m_Height; ++j)
            {
                for (i = 0; i < m_Width; ++i)
                {
                    if (!m_SuperGroupVisitInfo[i, j].Visited)
                    {
                        // The ID is pre-incremented, so regions start at 1. A start cell belonging
                        // to the solved group uses up an ID but fills no region, so the IDs can
                        // have gaps.
                        ++m_CurrentSuperGroupID;
                        WalkSuperGroup(i, j);
                    }
                }
            }
        }

        // taken almost right straight from WalkPiece
        // walk the game piece board looking for groups going between cluster ids..

        public void WalkSuperGroup(int i, int j)
        {
            if (i < 0 || i > m_Width - 1)
                return;

            if (j < 0 || j > m_Height - 1)
                return;

            var superPos = m_SuperGroupVisitInfo[i, j];
            var pieceGroupId = m_PieceVisitInfo[i, j].GroupID;
            // Do the check stuff
            if (!superPos.Visited)
            {
                superPos.Visited = true;
                // Cells of the solved group are marked visited but act as walls: nothing is
                // recorded for them and the walk does not pass through them.
                if (pieceGroupId != m_MainGroupID)
                {
                    superPos.GroupID = m_CurrentSuperGroupID;
                    // Empty cells have group -1. They carry the region across but are not piece
                    // groups themselves.
                    if (pieceGroupId != -1)
                    {
                        m_SuperGroups[pieceGroupId] = m_CurrentSuperGroupID;
                    }

                    // do each direction still.
                    WalkSuperGroup(i - 1, j);
                    WalkSuperGroup(i + 1, j);
                    WalkSuperGroup(i, j - 1);
                    WalkSuperGroup(i, j + 1);
                }
            }
        }

        public void TraceOutSuperGroupVisitInfo()
        {
            if ((int)Logs.GameLogic.SeverityLevel >= (int)Log.Severity.Info)
            {
                var strBuilder = new StringBuilder();
                strBuilder.AppendFormat("SuperGroup VisitInfo:\n");

                for (int j = 0; j < m_Height; ++j)
                {
                    for (int i = 0; i < m_Width; ++i)
                    {
                        strBuilder.AppendFormat("{0}, ", m_SuperGroupVisitInfo[i,j].GroupID);
                    }

                    strBuilder.Append("\n");
                }

                strBuilder.Append("\n");

                Logs.GameLogic.Info(strBuilder.ToString());
            }
        }

        #endregion

    }
}
