/*
 * Named set of query results, recomputed from stat items either in one call with elapsed time or
 * through a begin, per-item evaluate and end sequence, with a flag set while evaluating.
 */
using System;
using System.Collections.Generic;

namespace SelbeVan.Common
{
    public interface IStatisticQueryGroup
    {
        string QueryGroupName { get; }
        IEnumerable<StatisticQueryResult> QueryResults { get; }

        void ResetStatisticResults();

        void UpdateStatisticalQuery(List<StatItem> items, TimeSpan elapsedTime);

        event EventHandler<StatQueryResultUpdated> StatQueryResultUpdated;
        void BeginStatisticalQuery();
        void EvaluateStatItem(StatItem item);
        void EndStatisticalQuery();
        bool CurrentlyEvaluating { get; }
    }
}
