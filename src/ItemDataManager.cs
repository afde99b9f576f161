using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// The item table, and the reading of item lists ("itemId"count|) other tables hold.
	/// </summary>
	public class ItemDataManager : GameDataBase< ItemData >
	{
		private ItemDataManager( )
		{
		}
		private static ItemDataManager m_Instance = new ItemDataManager( );
		public static ItemDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// The pieces a second copy of the item turns into; null when no piece makes it.
		/// </summary>
		public UserItemData GetItemToPiece( int itemId )
		{
			foreach( ItemData data in m_DataList.Values )
			{
				PieceData piece = data.GetPieceData( );
				if( piece != null && piece.CompoundItemId == itemId )
				{
					return new UserItemData( data.Id, piece.ToPieceCount );
				}
			}
			return null;
		}

		public static List<UserItemData> ParseItemList( string text )
		{
			List<UserItemData> list = new List<UserItemData>( );
			foreach( string item in text.Split( CSVUtility.ListSeparator ) )
			{
				UserItemData data = ParseItem( item );
				if( data != null )
				{
					list.Add( data );
				}
			}
			return list;
		}

		/// <summary>
		/// One "itemId"count pair; null for an empty field.
		/// </summary>
		public static UserItemData ParseItem( string text )
		{
			string[] values = text.Split( CSVUtility.PairSeparator );
			if( values.Length < 2 )
			{
				return null;
			}
			return new UserItemData( CSVUtility.ToInt( values[ 0 ] ), CSVUtility.ToInt( values[ 1 ] ) );
		}
	}
}
