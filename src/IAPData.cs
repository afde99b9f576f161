/*
 * Reads one row of the store product table in column order, keeping the name, price, type and the
 * channel and order codes, and reading past the columns it does not keep.
 */
namespace Garvibex
{
	/// <summary>
	/// A product sold in the app store: price, kind, and the codes each payment channel uses.
	/// </summary>
	public class IAPData : CSVData
	{
		#region member
		private string m_ProductName;
		private int m_Price;
		private IAPType m_IAPType;
		private string m_UniPayCode;
		private string m_EgamePayCode;
		private string m_MiguPayCode;
		private string m_OrderCode;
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

		public IAPType IAPType
		{
			get
			{
				return m_IAPType;
			}
		}

		public string UniPayCode
		{
			get
			{
				return m_UniPayCode;
			}
		}

		public string EgamePayCode
		{
			get
			{
				return m_EgamePayCode;
			}
		}

		public string MiguPayCode
		{
			get
			{
				return m_MiguPayCode;
			}
		}

		public string OrderCode
		{
			get
			{
				return m_OrderCode;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_ProductName = cu.GetString;
			m_Price = cu.GetInt;
			m_IAPType = ( IAPType )cu.GetInt;
			// These three columns are read only to move past them; the reads must follow the
			// table's column order, or every code below lands in the wrong field.
			_ = cu.GetString;
			_ = cu.GetString;
			_ = cu.GetString;
			m_UniPayCode = cu.GetString;
			m_EgamePayCode = cu.GetString;
			m_MiguPayCode = cu.GetString;
			// One more column sits between the channel codes and the order code and is skipped the
			// same way.
			_ = cu.GetString;
			m_OrderCode = cu.GetString;
			return true;
		}
	}
}
