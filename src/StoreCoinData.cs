/*
 * Parses one coin-pack row into a product name, price, coin count, icon, and two gift type and
 * amount pairs, one for the first buy and one for later buys. ParseCSV reads the columns in
 * declaration order from one CSVUtility cursor, and the enum casts keep any int as it is, even one
 * with no named StoreCoinGiftType member.
 */
namespace Garvibex
{
	/// <summary>
	/// A coin pack of the store: its product, price, coins and the gift of the first and of later
	/// buys.
	/// </summary>
	public class StoreCoinData : CSVData
	{
		#region member
		/// <summary>
		/// StoreCoinDataManager.GetDataByProductName matches this value with exact string equality.
		/// </summary>
		private string m_ProductName;
		private int m_Price;
		private int m_Count;
		private string m_Icon;
		private StoreCoinGiftType m_FirstGiftType;
		private int m_FirstGift;
		private StoreCoinGiftType m_NormalGiftType;
		private int m_NormalGift;
		#endregion

		#region property
		public string ProductName
		{
			get
			{
				return m_ProductName;
			}
		}

		public int Price
		{
			get
			{
				return m_Price;
			}
		}

		public int Count
		{
			get
			{
				return m_Count;
			}
		}

		public string Icon
		{
			get
			{
				return m_Icon;
			}
		}

		public StoreCoinGiftType FirstGiftType
		{
			get
			{
				return m_FirstGiftType;
			}
		}

		public int FirstGift
		{
			get
			{
				return m_FirstGift;
			}
		}

		public StoreCoinGiftType NormalGiftType
		{
			get
			{
				return m_NormalGiftType;
			}
		}

		public int NormalGift
		{
			get
			{
				return m_NormalGift;
			}
		}
		#endregion

		/// <summary>
		/// Always returns true, so the result gives no sign of a bad row.
		/// </summary>
		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_ProductName = cu.GetString;
			m_Price = cu.GetInt;
			m_Count = cu.GetInt;
			m_Icon = cu.GetString;
			m_FirstGiftType = ( StoreCoinGiftType )cu.GetInt;
			m_FirstGift = cu.GetInt;
			m_NormalGiftType = ( StoreCoinGiftType )cu.GetInt;
			m_NormalGift = cu.GetInt;
			return true;
		}
	}
}
