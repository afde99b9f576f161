using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// The rewards of a week battle level (the id is the level's): daily and weekly score steps
	/// with their rewards, and the cash each point gives.
	/// </summary>
	public class WeekBattleData : CSVData
	{
		#region member
		private int m_PerCashCount;
		private List<int> m_DailyNeedNum;
		private List<UserItemData> m_DailyReward;
		private List<int> m_WeeklyNeedNum;
		private List<UserItemData> m_WeeklyReward;
		#endregion

		#region property
		public int PerCashCount
		{
			get
			{
				return m_PerCashCount;
			}
		}

		public List<int> DailyNeedNum
		{
			get
			{
				return m_DailyNeedNum;
			}
		}

		public List<UserItemData> DailyReward
		{
			get
			{
				return m_DailyReward;
			}
		}

		public List<int> WeeklyNeedNum
		{
			get
			{
				return m_WeeklyNeedNum;
			}
		}

		public List<UserItemData> WeeklyReward
		{
			get
			{
				return m_WeeklyReward;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_PerCashCount = cu.GetInt;
			m_DailyNeedNum = cu.GetIntList;
			m_DailyReward = ItemDataManager.ParseItemList( cu.GetString );
			m_WeeklyNeedNum = cu.GetIntList;
			m_WeeklyReward = ItemDataManager.ParseItemList( cu.GetString );
			return true;
		}
	}
}
