using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// The reward for NeedStar stars in a scene of the world map; the id is the LevelScene value.
	/// </summary>
	public class StarQuestData : CSVData
	{
		#region member
		private int m_NeedStar;
		private List<UserItemData> m_Reward;
		#endregion

		#region property
		public int NeedStar
		{
			get
			{
				return m_NeedStar;
			}
		}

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
			m_NeedStar = cu.GetInt;
			m_Reward = ItemDataManager.ParseItemList( cu.GetString );
			return true;
		}
	}
}
