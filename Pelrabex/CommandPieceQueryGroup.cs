/*
 * Counts command-piece move statistics. Four integer results are created and registered in the
 * base collection. Each incoming stat item whose name matches one of four fixed keys adds one to
 * that counter and reports the updated result through the base class. Items with any other name
 * change nothing.
 */
using SelbeVan.Common;

namespace Pelrabex
{
	public class CommandPieceQueryGroup : StatisticQueryGroupBase
	{
		#region Private Members

		private IntegerValueQueryResult m_CounterClockwiseResult;
		private IntegerValueQueryResult m_ClockwiseResult;
		private IntegerValueQueryResult m_HorizontalLineSwapResult;
		private IntegerValueQueryResult m_VerticalLineSwapResult;

        #endregion

		#region Constructor

		public CommandPieceQueryGroup()
		{
			// Runs from the constructor so all four results exist and are registered before the
			// first EvaluateStatItem call. Without it, the increments would hit unset fields.
			OnBeginStatisticalQuery();
		}

		#endregion

		#region Implementation

		protected override void OnBeginStatisticalQuery()
        {
			m_CounterClockwiseResult = new IntegerValueQueryResult("Number of counter-clockwise rotations");
			m_ClockwiseResult = new IntegerValueQueryResult("Number of clockwise rotations");
			m_HorizontalLineSwapResult = new IntegerValueQueryResult("Number of horizontal line swaps");
			m_VerticalLineSwapResult = new IntegerValueQueryResult("Number of vertical line swaps");

			m_QueryResults.Add(m_CounterClockwiseResult);
			m_QueryResults.Add(m_ClockwiseResult);
			m_QueryResults.Add(m_HorizontalLineSwapResult);
			m_QueryResults.Add(m_VerticalLineSwapResult);
		}

		public override string QueryGroupName
		{
			get { return "Different Move Actions Taken"; }
		}

		/// <summary>
		/// Names are compared exactly and case-sensitively, and at most one branch runs per item.
		/// Only the name is used, so every match adds exactly one whatever else the item holds.
		/// </summary>
		public override void EvaluateStatItem(StatItem item)
		{
			if (item.ItemName.Equals("CommandPiece/CounterClockwiseRotation"))
			{
				m_CounterClockwiseResult.IntValue++;
				base.OnStatQueryUpdated(m_CounterClockwiseResult);
			}
			else if (item.ItemName.Equals("CommandPiece/ClockwiseRotation"))
			{
				m_ClockwiseResult.IntValue++;
				base.OnStatQueryUpdated(m_ClockwiseResult);
			}
			else if (item.ItemName.Equals("CommandPiece/HorizontalLineSwap"))
			{
				m_HorizontalLineSwapResult.IntValue++;
				base.OnStatQueryUpdated(m_HorizontalLineSwapResult);
			}
			else if (item.ItemName.Equals("CommandPiece/VerticalLineSwap"))
			{
				m_VerticalLineSwapResult.IntValue++;
				base.OnStatQueryUpdated(m_VerticalLineSwapResult);
			}

		}

        #endregion
    }
}
