/*
 * Single shared instance of the store item rows, with a scan by sold item id.
 */
namespace Garvibex
{
	/// <summary>
	/// The items sold for coins.
	/// </summary>
	public class StoreItemDataManager : GameDataBase< StoreItemData >
	{
		private StoreItemDataManager( )
		{
		}
		private static StoreItemDataManager m_Instance = new StoreItemDataManager( );
		public static StoreItemDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// Returns the first row whose ItemId matches, or null when no row does.
		/// </summary>
		public StoreItemData GetDataByItemId( int itemId )
		{
			foreach( StoreItemData data in m_DataList.Values )
			{
				if( data.ItemId == itemId )
				{
					return data;
				}
			}
			return null;
		}
	}
}
