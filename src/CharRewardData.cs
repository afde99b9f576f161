/*
 * Holds one row of the character-collection reward table, read by ParseCSV as id, needed count,
 * and a reward string that ItemDataManager.ParseItem turns into an item.
 */
namespace Garvibex
{
	/// <summary>
	/// A reward for owning NeedCount characters.
	/// </summary>
	public class CharRewardData : CSVData
	{
		#region member
		private int m_NeedCount;
		private UserItemData m_Reward;
		#endregion

		#region property
		public int NeedCount
		{
			get
			{
				return m_NeedCount;
			}
		}

		public UserItemData Reward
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
			m_NeedCount = cu.GetInt;
			m_Reward = ItemDataManager.ParseItem( cu.GetString );
			return true;
		}
	}
}
