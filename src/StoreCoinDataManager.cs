/*
 * Single shared instance of the coin-pack rows, made through a private constructor and a static
 * field, with a scan by product name.
 */
namespace Garvibex
{
	/// <summary>
	/// The coin packs of the store.
	/// </summary>
	public class StoreCoinDataManager : GameDataBase< StoreCoinData >
	{
		private StoreCoinDataManager( )
		{
		}
		private static StoreCoinDataManager m_Instance = new StoreCoinDataManager( );
		public static StoreCoinDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// Returns the first row whose name is equal, or null when none is.
		/// </summary>
		public StoreCoinData GetDataByProductName( string productName )
		{
			foreach( StoreCoinData data in m_DataList.Values )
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
