/*
 * Holds a statistics dialog page as two string lists, created empty in the constructor and exposed
 * as the Names and Values sequences.
 */
using System.Xml.Linq;
using System.Collections.Generic;

namespace Pelrabex.Dialogs
{
	/// <summary>
	/// Represents the statistics page.
	/// </summary>
	public class DialogStatisticsPage : DialogPage
	{
		#region Constructor

		public DialogStatisticsPage()
		{
			m_Names = new List<string>();
			m_Values = new List<string>();
		}

		#endregion
		public override void LoadFromXML(System.Xml.Linq.XElement node)
		{
			
		}

        public void GetStatistics()
        {
            
        }

		/// <summary>
		/// Returns the backing list itself rather than a copy, so readers see any later changes to
		/// it.
		/// </summary>
		public IEnumerable<string> Names
		{
			get { return m_Names; }
		}

		public IEnumerable<string> Values
		{
			get { return m_Values; }
		}

        #region Private Members

        private List<string> m_Names;
		private List<string> m_Values;

		#endregion
	}
}
