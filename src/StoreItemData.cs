/*
 * Parses a store row into the sold item id, a normal and a discounted coin price and a display
 * string, and derives the discount flag from the two prices.
 */
namespace Garvibex
{
	/// <summary>
	/// An item sold for coins; it is on discount while DisCountPrice is below Price.
	/// </summary>
	public class StoreItemData : CSVData
	{
		#region member
		private int m_ItemId;
		private int m_Price;
		private int m_DisCountPrice;
		private string m_RealDisCountStr;
		#endregion

		#region property
		public int ItemId
		{
			get
			{
				return m_ItemId;
			}
		}

		public int Price
		{
			get
			{
				return m_Price;
			}
		}

		public int DisCountPrice
		{
			get
			{
				return m_DisCountPrice;
			}
		}

		public string RealDisCountStr
		{
			get
			{
				return m_RealDisCountStr;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_ItemId = cu.GetInt;
			m_Price = cu.GetInt;
			m_DisCountPrice = cu.GetInt;
			m_RealDisCountStr = cu.GetString;
			return true;
		}

		/// <summary>
		/// The comparison is strict: 100 and 80 gives true, while 100 and 100, or a discount price
		/// above the normal one, gives false.
		/// </summary>
		public bool IsInDisCount
		{
			get
			{
				return m_DisCountPrice < m_Price;
			}
		}
	}
}
