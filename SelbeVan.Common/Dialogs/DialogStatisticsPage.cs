/*
 * Dialog page that holds statistic names and values in two lists, both empty after construction.
 * The lists are exposed as read-only sequences.
 */
using System.Collections.Generic;
using System.Xml.Linq;

using SelbeVan.Common;

namespace SelbeVan.Common.Dialogs
{
    public class DialogStatisticsPage : DialogPage
    {
        private List<string> m_Names;
        /// <summary>
        /// Returns the list itself typed as IEnumerable, so callers can enumerate it but not add to
        /// it, and they see any later change to its contents.
        /// </summary>
        public IEnumerable<string> Names { get { return m_Names; } }

        private List<string> m_Values;
        public IEnumerable<string> Values { get { return m_Values; } }

        public DialogStatisticsPage()
            : base()
        {
            this.m_Names = new List<string>();
            this.m_Values = new List<string>();
        }

        /// <summary>
        /// Not Used.
        /// </summary>
        /// <param name="node"></param>
        public override void LoadFromXML(XElement node)
        {
        }

        public void GetStatistics()
        {
        }
    }
}
