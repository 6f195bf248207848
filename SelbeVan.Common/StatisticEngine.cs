using System.Collections.Generic;

namespace SelbeVan.Common
{
    /// <summary>
    /// Holds a group of statistic queries, or handles to objects that do processing
    /// of data to provide some sort of "Statistical Query Result" back to a game
    /// programmer.
    /// 
    /// This statistic engine works by storing all stat items added into a queue,
    /// then on update of the engine it goes through the groups of queries,
    /// processing statistical groups until they're all done.  It removes the stat
    /// items from the queue afterwards.
    /// </summary>
    public class StatisticEngine : IStatisticEngine
    {
        public Dictionary<string, IStatisticQueryGroup> StatisticQueryGroups { get; private set; }

        private List<StatItem> m_StatItems;

        public StatisticEngine()
        {
            this.m_StatItems = new List<StatItem>();
            this.StatisticQueryGroups = new Dictionary<string, IStatisticQueryGroup>();
        }

        /// <summary>
        /// IDs start at 0 for each engine instance and rise by one per Add.
        /// </summary>
        private int currentIDNum = 0;

        /// <summary>
        /// The timestamp comes from DateTime.UtcNow, not TimeSystem, so a replaced
        /// CurrentTimeSystem does not affect it. StatItemAdded fires after the item is queued.
        /// </summary>
        public void Add(string statPathName, object value)
        {
            StatItem newItem = new StatItem(GenerateID(), statPathName, value, System.DateTime.UtcNow);
            this.m_StatItems.Add(newItem);

            if (StatItemAdded != null)
                StatItemAdded(this, new StatItemAddedEventArgs(newItem));
        }

        private int GenerateID()
        {
            return this.currentIDNum++;
        }

        /// <summary>
        /// Every group gets the same full list, in dictionary order, and the list is then cleared.
        /// A group that keeps the list reference will see it empty.
        /// </summary>
        public void UpdateStatisticalQueries(System.TimeSpan elapsedTime)
        {
            foreach (IStatisticQueryGroup g in this.StatisticQueryGroups.Values)
            {
                g.UpdateStatisticalQuery(this.m_StatItems, elapsedTime);
            }

            this.m_StatItems.Clear();
        }

        /// <summary>
        /// The group name is the key. A second group with the same name is only logged, is not
        /// subscribed, and its results are not forwarded. A null name throws.
        /// </summary>
        public void AddStatisticalQueryGroup(IStatisticQueryGroup queryGroup)
        {
            if (!this.StatisticQueryGroups.ContainsKey(queryGroup.QueryGroupName))
            {
                this.StatisticQueryGroups.Add(queryGroup.QueryGroupName, queryGroup);
                queryGroup.StatQueryResultUpdated += new System.EventHandler<StatQueryResultUpdated>(OnQueryGroupStatQueryResultUpdated);
            }
            else
            {
                Logs.Statistics.Critical("Tried to add a statistical query more than once!");
            }
        }

        /// <summary>
        /// Re-raises the event with the engine as sender, so subscribers cannot see which group
        /// produced it.
        /// </summary>
        void OnQueryGroupStatQueryResultUpdated(object sender, StatQueryResultUpdated e)
        {
            if (StatQueryResultUpdated != null)
                StatQueryResultUpdated(this, e);
        }

        public event System.EventHandler<StatItemAddedEventArgs> StatItemAdded;
        public event System.EventHandler<StatQueryResultUpdated> StatQueryResultUpdated;
    }

    public class StatItemAddedEventArgs : System.EventArgs
    {
        public StatItem Item { get; private set; }

        public StatItemAddedEventArgs(StatItem item)
        {
            this.Item = item;
        }
    }

    public class StatQueryResultUpdated : System.EventArgs
    {
        public string StatName { get; private set; }
        public object ResultValue { get; private set; }

        public StatQueryResultUpdated(string name, object value)
            : base()
        {
            this.StatName = name;
            this.ResultValue = value;
        }
    }
}
