/*
 * Parses one row of the preload table into two lists of asset names, prefabs first and sprites
 * second.
 */
using System;
using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// What a scene preloads: prefabs and sprites; the id is the Level value.
	/// </summary>
	public class LevelCacheData : CSVData
	{
		#region member
		private List<string> m_CacheList;
		private List<string> m_SpriteCacheList;
		#endregion

		#region property
		public List<string> CacheList
		{
			get
			{
				return m_CacheList;
			}
		}

		public List<string> SpriteCacheList
		{
			get
			{
				return m_SpriteCacheList;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_CacheList = DataList( cu.GetString );
			m_SpriteCacheList = DataList( cu.GetString );
			return true;
		}

		static List<string> DataList( string text )
		{
			// Empty entries are dropped, so an empty column gives an empty list and "a||b" gives a
			// and b.
			return new List<string>( text.Split( new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries ) );
		}
	}
}
