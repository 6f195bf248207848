/*
 * Collects values under statistic path names, holds named query groups and refreshes them by
 * elapsed time, raising events for added items and updated query results.
 */
using System;
using System.Collections.Generic;

namespace SelbeVan.Common
{
    public interface IStatisticEngine
    {
        void Add( string statPathName, object value );

        void UpdateStatisticalQueries( TimeSpan elapsedTime );

        void AddStatisticalQueryGroup( IStatisticQueryGroup queryGroup );
        Dictionary<string, IStatisticQueryGroup> StatisticQueryGroups { get; }

        event EventHandler<StatItemAddedEventArgs> StatItemAdded;
        event EventHandler<StatQueryResultUpdated> StatQueryResultUpdated;
    }
}
