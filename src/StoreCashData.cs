namespace Garvibex
{
	/// <summary>
	/// A cash offer of the store: a pack of cash sold for coins.
	/// </summary>
	public class StoreCashData : CSVData
	{
		#region member
		private UserItemData m_Item;
		private int m_Price;
		#endregion

		#region property
		public UserItemData Item
		{
			get
			{
				return m_Item;
			}
		}

		public int Price
		{
			get
			{
				return m_Price;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_Item = ItemDataManager.ParseItem( cu.GetString );
			m_Price = cu.GetInt;
			return true;
		}
	}
}
