/*
 * Detects bursts of group solves. Each update ages every recorded solve by the elapsed time. Each
 * "Group/" stat item then records a new solve at age 0 and drops solves at or past the 3000 ms
 * cutoff. When more than one solve remains, it publishes the count, capped at 8.
 */
using System;
using System.Collections.Generic;

using SelbeVan.Common;

namespace Pelrabex
{
    public class QuickSolveQuery : StatisticQueryGroupBase
    {
        TimeSpan timeSinceLastGroupSolve;
        IntegerValueQueryResult m_QuickSolveResult;
        List<TimeSpan> m_LastSolves;
        public QuickSolveQuery()
        {
           // Creates the result and the solve list, and registers the result in m_QueryResults.
           OnBeginStatisticalQuery();
        }

        protected override void OnBeginStatisticalQuery()
        {
            m_QuickSolveResult = new IntegerValueQueryResult("Recent Quick Solves");
            m_LastSolves = new List<TimeSpan>();
            m_QueryResults.Add(m_QuickSolveResult);
        }

        public override string QueryGroupName
        {
            get { return "Quick solves"; }
        }

        public override void UpdateStatisticalQuery(List<StatItem> items, TimeSpan elapsedTime)
        {
            timeSinceLastGroupSolve += elapsedTime;
            for (int i = 0; i < m_LastSolves.Count; ++i)
            {
                m_LastSolves[i] += elapsedTime;
            }
            base.UpdateStatisticalQuery(items, elapsedTime);
        }

        public override void EvaluateStatItem(StatItem item)
        {
            if (item.ItemName.StartsWith("Group/"))
            {
                // Example: existing solves aged 1200 and 3500 ms plus the new one at 0. The 3500
                // ms entry is removed, and the count is 2. The loop walks backwards so RemoveAt
                // does not skip entries.
                m_LastSolves.Add(TimeSpan.FromMilliseconds(0));
                int numQuickSolves = 0;
                for( int i = m_LastSolves.Count-1; i >= 0; --i  )
                {
                    if( m_LastSolves[i].TotalMilliseconds < Constants.TimeCutoffForQuickSolveMS )
                    {
                        ++numQuickSolves;
                    }
                    else
                    {
                        m_LastSolves.RemoveAt( i );
                    }
                }

                // A lone solve is not reported, and more than 8 recent solves still report 8.
                if (numQuickSolves > 1)
                {
                    if (numQuickSolves > 8)
                    {
                        numQuickSolves = 8;
                    }
                    m_QuickSolveResult.IntValue = numQuickSolves;
                    OnStatQueryUpdated(m_QuickSolveResult);
                }
            }
        }
    }
}
