/*
 * Statistics query group that turns Group/ stat items into running totals: one count of pieces
 * destroyed and one count of groups formed per colour. The constructor calls
 * OnBeginStatisticalQuery to create the six results and add them to m_QueryResults.
 * EvaluateStatItem updates those results and reports each changed one through OnStatQueryUpdated.
 */
using System;

using SelbeVan.Common;

namespace Pelrabex
{
    public class PieceGroupQueryGroup : StatisticQueryGroupBase
    {
        #region Local Results

        IntegerValueQueryResult m_BlueGroupsResult;
        IntegerValueQueryResult m_GreenGroupsResult;
        IntegerValueQueryResult m_YellowGroupsResult;
        IntegerValueQueryResult m_RedGroupsResult;
        IntegerValueQueryResult m_PurpleGroupsResult;
        IntegerValueQueryResult m_NumberPiecesResult;

        #endregion

        public PieceGroupQueryGroup()
        {
            // Builds the results straight away, so EvaluateStatItem can update them as soon as the
            // group exists.
            OnBeginStatisticalQuery();
        }

        protected override void OnBeginStatisticalQuery()
        {
            // initialize results
            m_NumberPiecesResult = new IntegerValueQueryResult("Number of pieces destroyed");
            // The piece total is added first, so it sits ahead of the five colour counts in
            // m_QueryResults.
            m_QueryResults.Add(m_NumberPiecesResult);
            m_BlueGroupsResult = new IntegerValueQueryResult("Number of blue groups formed");
            m_GreenGroupsResult = new IntegerValueQueryResult("Number of green groups formed");
            m_YellowGroupsResult = new IntegerValueQueryResult("Number of yellow groups formed");
            m_RedGroupsResult = new IntegerValueQueryResult("Number of red groups formed");
            m_PurpleGroupsResult = new IntegerValueQueryResult("Number of purple groups formed");

            // add results.
            m_QueryResults.Add(m_BlueGroupsResult);
            m_QueryResults.Add(m_GreenGroupsResult);
            m_QueryResults.Add(m_YellowGroupsResult);
            m_QueryResults.Add(m_RedGroupsResult);
            m_QueryResults.Add(m_PurpleGroupsResult);

        }

        public override string QueryGroupName
        {
            get
            {
                return "Number of pieces and groups of pieces solved";
            }
        }

        /// <summary>
        /// Any name starting with Group/ adds its value, cast to int, to the piece total. A
        /// Group/Red item with value 4 adds 4 pieces and then 1 red group. A Group/ name with
        /// another colour counts pieces only, and any other name is ignored.
        /// </summary>
        public override void EvaluateStatItem(StatItem item)
        {
            if (item.ItemName.StartsWith("Group/"))
            {
                m_NumberPiecesResult.IntValue += (int)item.ItemValue;
                OnStatQueryUpdated(m_NumberPiecesResult);
            }

            if (item.ItemName.Equals("Group/Blue"))
            {
                m_BlueGroupsResult.IntValue += 1;
                OnStatQueryUpdated(m_BlueGroupsResult);
            }
            else if (item.ItemName.Equals("Group/Green"))
            {
                m_GreenGroupsResult.IntValue += 1;
                OnStatQueryUpdated(m_GreenGroupsResult);
            }
            else if (item.ItemName.Equals("Group/Yellow"))
            {
                m_YellowGroupsResult.IntValue += 1;
                OnStatQueryUpdated(m_YellowGroupsResult);
            }
            else if (item.ItemName.Equals("Group/Red"))
            {
                m_RedGroupsResult.IntValue += 1;
                OnStatQueryUpdated(m_RedGroupsResult);
            }
            else if (item.ItemName.Equals("Group/Purple"))
            {
                m_PurpleGroupsResult.IntValue += 1;
                OnStatQueryUpdated(m_PurpleGroupsResult);
            }
        }
    }
}
