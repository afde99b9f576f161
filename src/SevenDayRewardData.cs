using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// The reward of one day of the seven-day sign-in; the id is the day.
	/// </summary>
	public class SevenDayRewardData : CSVData
	{
		#region member
		private List<UserItemData> m_Reward;
		#endregion

		#region property
		public List<UserItemData> Reward
		{
			get
			{
				return m_Reward;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_Reward = ItemDataManager.ParseItemList( cu.GetString );
			return true;
		}
	}
}
