/*
 * Routes string-named event categories to their subscribers. EventPublisher keeps one multicast
 * EventHandler per category, which is created empty on first use by publishing, subscribing or
 * indexing. PublishEvent calls the handlers of a category with PublishedEventArgs, which carry the
 * category and a path of strings. StatisticQueryGroupBase is a base for statistic query groups:
 * BeginStatisticalQuery marks the group as evaluating and resets its results,
 * UpdateStatisticalQuery passes each StatItem to the abstract EvaluateStatItem,
 * EndStatisticalQuery clears the flag, and OnStatQueryUpdated raises StatQueryResultUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SelbeVan.Common
{
    public class EventPublisher
    {
        /// <summary>
        /// Keys are category names; a null value means the category exists but has no subscribers.
        /// </summary>
        private Dictionary<string, EventHandler<PublishedEventArgs>> m_Categories = new Dictionary<string, EventHandler<PublishedEventArgs>>();

        public EventPublisher()
            : base()
        { }

        /// <summary>
        /// Publishing to an unknown category registers it. Returns false when no handler is
        /// subscribed and true after the handlers ran.
        /// </summary>
        public bool PublishEvent(string category, params string[] path)
        {
            if ( !this.m_Categories.ContainsKey(category) )
                CreateNewCategory(category);

            EventHandler<PublishedEventArgs> handler = this.m_Categories[category];
            
            if (handler != null)
            {
                // The handlers run synchronously in subscription order; an exception from one
                // skips the rest and propagates out of PublishEvent.
                handler(this, new PublishedEventArgs(category, path));
                return true;
            }

            return false;
        }

        public void SubscribeTo(string category, EventHandler<PublishedEventArgs> handler)
        {
            if ( !this.m_Categories.ContainsKey(category) )
                this.CreateNewCategory(category);

            // In the case where no events are already registered
            if (this.m_Categories[category] == null)
                this.m_Categories[category] = handler;
            else
                this.m_Categories[category] += handler;
        }

        public void UnsubscribeFrom(string category, EventHandler<PublishedEventArgs> handler)
        {
            if (this.m_Categories.ContainsKey(category))
            {
                // Removing a handler that was never added leaves the delegate unchanged; removing
                // the last handler yields null, and the category stays registered.
                this.m_Categories[category] -= handler;

                // In the case where something was registered
                // and then the last thing unregistered by -=
                if (this.m_Categories[category] == null || this.m_Categories[category].GetInvocationList().Length == 0)
                    this.m_Categories[category] = null;
            }
        }

        private void CreateNewCategory(string category)
        {
            this.m_Categories.Add(category, null);
        }

        /// <summary>
        /// Reading the indexer creates a missing category, so it has a side effect and can return
        /// null.
        /// </summary>
        public EventHandler<PublishedEventArgs> this[string index]
        {
            get
            {
                if (!this.m_Categories.ContainsKey(index))
                    this.CreateNewCategory(index);

                return this.m_Categories[index];
            }
        }
    }

    public class PublishedEventArgs : EventArgs
    {
        private string[] m_Path;

        public string Category { get; private set; }
        public IEnumerable<string> EventPath { get { return m_Path; } }

        /// <summary>
        /// A caller that passes null for path explicitly gets an empty path instead.
        /// </summary>
        public PublishedEventArgs(string category, params string[] path)
        {
            if (string.IsNullOrEmpty(category))
                throw new ArgumentNullException("category", "You must supply a non-empty category for an event.");

            this.Category = category;

            if (path != null)
                this.m_Path = path;
            else
                this.m_Path = new string[0];
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            
            if (string.IsNullOrEmpty(this.Category))
                builder.Append("???:");
            else
                builder.AppendFormat("{0}:", this.Category);

            // Example: category "Level" with path {"a", "b"} renders as "Level:/a/b".
            foreach (string pathElement in EventPath)
            {
                builder.AppendFormat("/{0}", pathElement);
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// A helper class to abstract the AbstractStatQueryGroup class from the
    /// threading mechanism used to call it.
    /// </summary>
    public abstract class StatisticQueryGroupBase : IStatisticQueryGroup
    {
        public abstract string QueryGroupName { get; }
        public abstract void EvaluateStatItem(StatItem item);

        /// <summary>
        /// ResetStatisticResults replaces this list rather than clearing it, so a QueryResults
        /// sequence taken earlier still holds the old results.
        /// </summary>
        protected List<StatisticQueryResult> m_QueryResults;
        public IEnumerable<StatisticQueryResult> QueryResults { get { return m_QueryResults; } }

        /// <summary>
        /// The constructor calls the virtual ResetStatisticResults, so an override runs before the
        /// derived constructor's body.
        /// </summary>
        public StatisticQueryGroupBase()
        {
            this.ResetStatisticResults();
        }

        /// <summary>
        /// Basically, called after a loop is calculated, this resets the results from
        /// the rendered last loop.
        /// </summary>
        public virtual void ResetStatisticResults()
        {
            this.m_QueryResults = new List<StatisticQueryResult>();
        }

        /// <summary>
        /// elapsedTime is unused here and items are evaluated in list order; this neither resets
        /// results nor sets CurrentlyEvaluating.
        /// </summary>
        public virtual void UpdateStatisticalQuery(List<StatItem> items, System.TimeSpan elapsedTime)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                EvaluateStatItem(items[i]);
            }
        }

        /// <summary>
        /// The order is: set the flag, reset the results, then run the derived hook, so the hook
        /// sees an empty result list.
        /// </summary>
        public void BeginStatisticalQuery()
        {
            this.CurrentlyEvaluating = true;

            this.ResetStatisticResults();

            this.OnBeginStatisticalQuery();
        }

        protected virtual void OnBeginStatisticalQuery()
        { }

        public void EndStatisticalQuery()
        {
            this.CurrentlyEvaluating = false;

            this.OnEndStatisticalQuery();
        }

        protected virtual void OnEndStatisticalQuery()
        { }

        public bool CurrentlyEvaluating { get; protected set; }

        /// <summary>
        /// Copies the result's name and value into the event arguments; nothing is raised when
        /// there are no subscribers.
        /// </summary>
        protected void OnStatQueryUpdated(StatisticQueryResult result)
        {
            if (StatQueryResultUpdated != null)
                StatQueryResultUpdated(this, new StatQueryResultUpdated(result.StatisticName, result.ResultValue));
        }

        public event EventHandler<StatQueryResultUpdated> StatQueryResultUpdated;
    }
}
