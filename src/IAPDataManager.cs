/*
 * Keeps the single shared product table and finds a product by its name.
 */
namespace Garvibex
{
	/// <summary>
	/// The products sold in the app store.
	/// </summary>
	public class IAPDataManager : GameDataBase< IAPData >
	{
		private IAPDataManager( )
		{
		}
		private static IAPDataManager m_Instance = new IAPDataManager( );
		public static IAPDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// Returns the first row whose name equals productName exactly (case-sensitive), or null.
		/// </summary>
		public IAPData GetIAPDataByProductName( string productName )
		{
			foreach( IAPData data in m_DataList.Values )
			{
				if( data.ProductName == productName )
				{
					return data;
				}
			}
			return null;
		}
	}
}
