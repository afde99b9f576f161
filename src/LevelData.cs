/*
 * Parses one row of the level table into typed fields, turning the target column into CollectData
 * entries and the wanted column's ids into WantedData rows from WantedDataManager. The reads in
 * ParseCSV follow the columns one after another, so their order must match the table. The class
 * also derives values from the parsed data: the goal text, the week battle row that shares the
 * level's id, and the number of unlocked wanted enemies.
 */
using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// A level: its type, scene and index on the map, board, move or time limit (LimitValue),
	/// energy cost, enemy, targets ("collect type"count|), and the wanted enemies of a wanted
	/// level.
	/// </summary>
	public class LevelData : CSVData
	{
		#region member
		private LevelType m_LevelType;
		private LevelScene m_LevelScene;
		private int m_LevelIndex;
		private int m_LevelPanID;
		private LimitType m_LimitType;
		private int m_LimitValue;
		private int m_LevelCost;
		private int m_Enemy;
		private bool m_NeedKillEnemy;
		private int m_EnergyDamage;
		private int m_MaxMoleCount;
		private int m_LevelPool;
		private string m_LevelIcon;
		private string m_LevelLand;
		private string m_LevelDes;
		private string m_LevelStrategy;
		/// <summary>
		/// These start empty so the properties return lists before parsing; ParseCSV replaces both
		/// lists.
		/// </summary>
		private List<CollectData> m_CollectTarget = new List<CollectData>( );
		private List<WantedData> m_WantedEnemyList = new List<WantedData>( );
		#endregion

		#region property
		public LevelType LevelType
		{
			get
			{
				return m_LevelType;
			}
		}

		public LevelScene LevelScene
		{
			get
			{
				return m_LevelScene;
			}
		}

		public int LevelIndex
		{
			get
			{
				return m_LevelIndex;
			}
		}

		public int LevelPanID
		{
			get
			{
				return m_LevelPanID;
			}
		}

		public LimitType LimitType
		{
			get
			{
				return m_LimitType;
			}
		}

		public int LimitValue
		{
			get
			{
				return m_LimitValue;
			}
		}

		public int LevelCost
		{
			get
			{
				return m_LevelCost;
			}
		}

		public int Enemy
		{
			get
			{
				return m_Enemy;
			}
		}

		public bool NeedKillEnemy
		{
			get
			{
				return m_NeedKillEnemy;
			}
		}

		public int EnergyDamage
		{
			get
			{
				return m_EnergyDamage;
			}
		}

		public int MaxMoleCount
		{
			get
			{
				return m_MaxMoleCount;
			}
		}

		public int LevelPool
		{
			get
			{
				return m_LevelPool;
			}
		}

		public string LevelIcon
		{
			get
			{
				return m_LevelIcon;
			}
		}

		public string LevelLand
		{
			get
			{
				return m_LevelLand;
			}
		}

		public string LevelDes
		{
			get
			{
				return m_LevelDes;
			}
		}

		public string LevelStrategy
		{
			get
			{
				return m_LevelStrategy;
			}
		}

		public List<CollectData> CollectTarget
		{
			get
			{
				return m_CollectTarget;
			}
		}

		/// <summary>
		/// The goal shown at the level's start: each target's count and block name.
		/// </summary>
		public string TargetText
		{
			get
			{
				List<string> parts = new List<string>();
				for (int i = 0; i < m_CollectTarget.Count; i++)
				{
					// The target's CollectType value is used as a block instance id; when no block
					// has that id, the enum name is shown instead of an EditorName.
					BlockInstanceData block = BlockInstanceDataManager.Instance.GetData((int)m_CollectTarget[i].Type);
					parts.Add(m_CollectTarget[i].Count + " " + (block != null ? block.EditorName : m_CollectTarget[i].Type.ToString()));
				}
				// Two targets, 10 of one block and 5 of another, give "10 <name>, 5 <name>"; a
				// level without targets gives an empty string.
				return string.Join(", ", parts.ToArray());
			}
		}

		public List<WantedData> WantedEnemyList
		{
			get
			{
				return m_WantedEnemyList;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_LevelType = ( LevelType )cu.GetInt;
			m_LevelScene = ( LevelScene )cu.GetInt;
			m_LevelIndex = cu.GetInt;
			m_LevelPanID = cu.GetInt;
			m_LimitType = ( LimitType )cu.GetInt;
			m_LimitValue = cu.GetInt;
			m_LevelCost = cu.GetInt;
			m_Enemy = cu.GetInt;
			m_NeedKillEnemy = cu.GetBool;
			m_EnergyDamage = cu.GetInt;
			m_MaxMoleCount = cu.GetInt;
			m_LevelPool = cu.GetInt;
			m_LevelIcon = cu.GetString;
			m_LevelLand = cu.GetString;
			m_LevelDes = cu.GetString;
			m_LevelStrategy = cu.GetString;
			m_CollectTarget = ParseCollect( cu.GetString );
			// Wanted ids are resolved while this row is parsed, so the wanted table has to be
			// loaded before the level table for these lookups to find their rows.
			m_WantedEnemyList = ParseWanted( cu.GetIntList );
			return true;
		}

		public WeekBattleData WeekBattle
		{
			get
			{
				// Looked up again on every read, using this level's own id; nothing is cached.
				return WeekBattleDataManager.Instance.GetData( m_Id );
			}
		}

		/// <summary>
		/// The wanted enemies already open at the player's level index.
		/// </summary>
		public int GetWantedCanPlayEnemyCount( )
		{
			int count = 0;
			for( int i = 0; i < m_WantedEnemyList.Count; i++ )
			{
				// Whether an enemy is locked is decided by WantedData; for example, three wanted
				// enemies with one locked give 2.
				if( !m_WantedEnemyList[ i ].IsEnemyLock( ) )
				{
					count++;
				}
			}
			return count;
		}

		static List<CollectData> ParseCollect( string text )
		{
			List<CollectData> list = new List<CollectData>( );
			foreach( string item in text.Split( CSVUtility.ListSeparator ) )
			{
				string[] values = item.Split( CSVUtility.PairSeparator );
				// Entries without exactly two parts are skipped, so an empty column or a trailing
				// separator adds nothing; the pair 3 and 20 becomes CollectData of type 3 with
				// count 20.
				if( values.Length == 2 )
				{
					list.Add( new CollectData( ( CollectType )CSVUtility.ToInt( values[ 0 ] ), CSVUtility.ToInt( values[ 1 ] ) ) );
				}
			}
			return list;
		}

		static List<WantedData> ParseWanted( List<int> ids )
		{
			List<WantedData> list = new List<WantedData>( );
			for( int i = 0; i < ids.Count; i++ )
			{
				// A repeated id adds its WantedData once per occurrence, in column order.
				list.Add( WantedDataManager.Instance.GetSafeData( ids[ i ] ) );
			}
			return list;
		}
	}
}
