using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
	/// <summary>
	/// A draw table: each row an item with weights by the player's level index.
	/// </summary>
	public class LotteryDataBase : GameDataBase< LotteryItemData >
	{
		/// <summary>
		/// One item picked by weight at the player's level index; null when nothing can be drawn.
		/// </summary>
		public UserItemData RandomOne( )
		{
			List<LotteryItemData> rows = GetAllData( );
			List<int> weights = new List<int>( );
			int level = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex;
			for( int i = 0; i < rows.Count; i++ )
			{
				weights.Add( rows[ i ].GetWeight( level ) );
			}
			int index = RandomIndex( weights );
			return index < 0 ? null : new UserItemData( rows[ index ].ItemId, rows[ index ].Count );
		}

		/// <summary>
		/// The items that can be drawn at some level, by item star.
		/// </summary>
		public Dictionary<int, List<int>> GetCanDrowItemList( )
		{
			Dictionary<int, List<int>> items = new Dictionary<int, List<int>>( );
			foreach( LotteryItemData row in GetAllData( ) )
			{
				ItemData item = ItemDataManager.Instance.GetData( row.ItemId );
				if( item == null )
				{
					continue;
				}
				if( !items.ContainsKey( item.ItemStar ) )
				{
					items[ item.ItemStar ] = new List<int>( );
				}
				items[ item.ItemStar ].Add( item.Id );
			}
			return items;
		}

		/// <summary>
		/// An index picked with the given weights; -1 when they add up to 0.
		/// </summary>
		public static int RandomIndex( List<int> weights )
		{
			int total = 0;
			for( int i = 0; i < weights.Count; i++ )
			{
				total += weights[ i ];
			}
			if( total <= 0 )
			{
				return -1;
			}
			int pick = UnityEngine.Random.Range( 0, total );
			for( int i = 0; i < weights.Count; i++ )
			{
				pick -= weights[ i ];
				if( pick < 0 )
				{
					return i;
				}
			}
			return -1;
		}
	}
}
