/*
 * Hands out copies of a scene's preload lists, using the Level value cast to int as the row id.
 */
using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// What each scene preloads.
	/// </summary>
	public class LevelCacheDataManager : GameDataBase< LevelCacheData >
	{
		private LevelCacheDataManager( )
		{
		}
		private static LevelCacheDataManager m_Instance = new LevelCacheDataManager( );
		public static LevelCacheDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		public List<string> GetCacheList( Level level )
		{
			// The list is copied, so callers may change it without touching the table; a null list
			// becomes an empty one.
			return new List<string>( GetSafeData( ( int )level ).CacheList ?? new List<string>( ) );
		}

		public List<string> GetSpriteCacheList( Level level )
		{
			return new List<string>( GetSafeData( ( int )level ).SpriteCacheList ?? new List<string>( ) );
		}
	}
}
