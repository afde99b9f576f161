/*
 * Finds a high level's reward row by level id, then either copies all of its drops or picks one by
 * weight. Each result is a new UserItemData, so changing it leaves the table's rows untouched.
 */
using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// What each high level can drop.
	/// </summary>
	public class HighLevelRewardDataManager : GameDataBase< HighLevelRewardData >
	{
		private HighLevelRewardDataManager( )
		{
		}
		private static HighLevelRewardDataManager m_Instance = new HighLevelRewardDataManager( );
		public static HighLevelRewardDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// A level with no row gives an empty list, not null.
		/// </summary>
		public List<UserItemData> GetAllRewardByLevel( int levelId )
		{
			List<UserItemData> list = new List<UserItemData>( );
			HighLevelRewardData data = GetByLevel( levelId );
			if( data != null )
			{
				for( int i = 0; i < data.Rewards.Count; i++ )
				{
					list.Add( new UserItemData( data.Rewards[ i ].ItemId, data.Rewards[ i ].Count ) );
				}
			}
			return list;
		}

		/// <summary>
		/// One drop picked by weight; null when the level drops nothing.
		/// </summary>
		public UserItemData GetRandomOne( int levelId )
		{
			HighLevelRewardData data = GetByLevel( levelId );
			if( data == null )
			{
				return null;
			}
			// The weights list runs parallel to Rewards, so the index it yields selects the
			// matching reward; a negative index means no pick and gives null.
			int index = LotteryDataBase.RandomIndex( data.Weights );
			return index < 0 ? null : new UserItemData( data.Rewards[ index ].ItemId, data.Rewards[ index ].Count );
		}

		/// <summary>
		/// Scans every row for a matching level id; null when none matches.
		/// </summary>
		HighLevelRewardData GetByLevel( int levelId )
		{
			foreach( HighLevelRewardData data in m_DataList.Values )
			{
				if( data.LevelId == levelId )
				{
					return data;
				}
			}
			return null;
		}
	}
}
