/*
 * Counts power-up usage statistics. Six integer results are created and registered in the base
 * collection. Each incoming stat item is then compared with six fixed names, and a match adds one
 * to its counter and reports the updated result through the base class. Items with any other name
 * change nothing.
 */
using SelbeVan.Common;

namespace Pelrabex
{
	public class PowerUpQueries : StatisticQueryGroupBase
	{
		#region Private Members

		private IntegerValueQueryResult m_BombUseResult;
		private IntegerValueQueryResult m_TimeStopUseResult;
		private IntegerValueQueryResult m_AirstrikeUseResult;
		private IntegerValueQueryResult m_ChompoAppearpResult;
		private IntegerValueQueryResult m_LightningBoltBlastsResult;
		private IntegerValueQueryResult m_RandomizerResult;

        #endregion

		#region Constructor

		public PowerUpQueries()
		{
			// Builds and registers the results during construction, so every counter exists before
			// the first item is evaluated.
			OnBeginStatisticalQuery();
		}

		#endregion

		#region Implementation

		protected override void OnBeginStatisticalQuery()
        {
			m_BombUseResult = new IntegerValueQueryResult("Number of bombs used");
			m_TimeStopUseResult = new IntegerValueQueryResult("Number of time stops used");
			m_AirstrikeUseResult = new IntegerValueQueryResult("Number of airstrikes called in");
			m_ChompoAppearpResult = new IntegerValueQueryResult("Number of times Chompo has appeared");
			m_LightningBoltBlastsResult = new IntegerValueQueryResult("Number of lightning bolt blasts");
			m_RandomizerResult = new IntegerValueQueryResult("Number of randomize board powerups used");

			m_QueryResults.Add(m_BombUseResult);
			m_QueryResults.Add(m_TimeStopUseResult);
			m_QueryResults.Add(m_AirstrikeUseResult);
			m_QueryResults.Add(m_ChompoAppearpResult);
			m_QueryResults.Add(m_LightningBoltBlastsResult);
			m_QueryResults.Add(m_RandomizerResult);
		}

		public override string QueryGroupName
		{
			get { return "Different Powerups that have been used."; }
		}

        /// <summary>
        /// Names are compared exactly and case-sensitively, so the producer must use the same
        /// spelling and casing, for example "PowerUp/TimestopUsed" with a lower-case s. At most one
        /// branch runs per item, and each match counts one whatever else the item holds.
        /// </summary>
        public override void EvaluateStatItem(StatItem item)
        {
			if (item.ItemName.Equals("PowerUp/BombUsed"))
			{
				m_BombUseResult.IntValue++;
				base.OnStatQueryUpdated(m_BombUseResult);
			}
			else if (item.ItemName.Equals("PowerUp/TimestopUsed"))
			{
				m_TimeStopUseResult.IntValue++;
				base.OnStatQueryUpdated(m_TimeStopUseResult);
			}
			else if (item.ItemName.Equals("PowerUp/AirstrikeUsed"))
			{
				m_AirstrikeUseResult.IntValue++;
				base.OnStatQueryUpdated(m_AirstrikeUseResult);
			}
			else if (item.ItemName.Equals("PowerUp/ChompoAppeared"))
			{
				m_ChompoAppearpResult.IntValue++;
				base.OnStatQueryUpdated(m_ChompoAppearpResult);
			}
			else if (item.ItemName.Equals("PowerUp/LightningBoltBlast"))
			{
				m_LightningBoltBlastsResult.IntValue++;
				base.OnStatQueryUpdated(m_LightningBoltBlastsResult);
			}
			else if (item.ItemName.Equals("PowerUp/Randomize"))
			{
				m_RandomizerResult.IntValue++;
				base.OnStatQueryUpdated(m_RandomizerResult);
			}

		}

        #endregion
    }
}
