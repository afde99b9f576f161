using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
	/// <summary>
	/// The level table, with the lookups the map and the level panels use.
	/// </summary>
	public class LevelDataManager : GameDataBase< LevelData >
	{
		private LevelDataManager( )
		{
		}
		private static LevelDataManager m_Instance = new LevelDataManager( );
		public static LevelDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		public List<int> GetAllHighLevelByPool( int pool )
		{
			List<int> ids = new List<int>( );
			foreach( LevelData data in GetAllData( ) )
			{
				if( data.LevelType == LevelType.High && data.LevelPool == pool )
				{
					ids.Add( data.Id );
				}
			}
			return ids;
		}

		/// <summary>
		/// The ids of the levels at a level index (a normal level and the high levels after it).
		/// </summary>
		public List<int> GetLevelIdsByIndex( int index )
		{
			List<int> ids = new List<int>( );
			foreach( LevelData data in GetAllData( ) )
			{
				if( data.LevelIndex == index && ( data.LevelType == LevelType.Normal || data.LevelType == LevelType.High ) )
				{
					ids.Add( data.Id );
				}
			}
			return ids;
		}

		public int GetLevelCountByScene( LevelScene scene )
		{
			return GetSceneLevels( scene ).Count;
		}

		/// <summary>
		/// The first level of the scene without three stars; 0 when every one has them.
		/// </summary>
		public int GetFirstNot3StarLevelInLevelScene( LevelScene scene )
		{
			foreach( LevelData data in GetSceneLevels( scene ) )
			{
				if( Singleton<UserDataManager>.Instance.UserLevelData.GetLevelStar( data.Id ) < 3 )
				{
					return data.Id;
				}
			}
			return 0;
		}

		/// <summary>
		/// A wanted level picked at random; 0 when there is none.
		/// </summary>
		public int RandomWantedLevel( )
		{
			return RandomLevel( LevelType.Wanted );
		}

		public int RandomWeekBattleLevel( )
		{
			return RandomLevel( LevelType.WeekBattle );
		}

		List<LevelData> GetSceneLevels( LevelScene scene )
		{
			List<LevelData> list = new List<LevelData>( );
			foreach( LevelData data in GetAllData( ) )
			{
				if( data.LevelScene == scene && data.LevelType == LevelType.Normal )
				{
					list.Add( data );
				}
			}
			return list;
		}

		int RandomLevel( LevelType type )
		{
			List<int> ids = new List<int>( );
			foreach( LevelData data in GetAllData( ) )
			{
				if( data.LevelType == type )
				{
					ids.Add( data.Id );
				}
			}
			return ids.Count == 0 ? 0 : ids[ UnityEngine.Random.Range( 0, ids.Count ) ];
		}
	}
}
