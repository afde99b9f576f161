namespace Garvibex
{
	/// <summary>
	/// A count of one item, as held in the package or given as a reward; Data is the item's table
	/// row.
	/// </summary>
	public class UserItemData
	{
		private int m_ItemId;
		private int m_Count;

		public UserItemData()
		{
		}

		public UserItemData(int itemId, int count)
		{
			m_ItemId = itemId;
			m_Count = count;
		}

		public int ItemId
		{
			get { return m_ItemId; }
		}

		public int Count
		{
			get { return m_Count; }
			set { m_Count = value; }
		}

		public ItemData Data
		{
			get { return ItemDataManager.Instance.GetData(m_ItemId); }
		}
	}
}
