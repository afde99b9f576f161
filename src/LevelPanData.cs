/*
 * Parses one CSV row of a level's board into grids and lookup tables, which the battle reads
 * through read-only properties. ParseCSV reads the columns strictly in order, so moving a column
 * in the sheet shifts every later field. Grid shapes each flat id list into rows of PANWIDTH,
 * padding with 0. Every grid after PanConfig is stretched to PanConfig's row count, so all layers
 * line up cell by cell. Groups splits the text columns into integer groups that fill the
 * dictionaries.
 */
using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// A level's board. Each grid is PANHEIGHT rows of PANWIDTH ids in one |-list, top row first;
	/// an empty grid is all 0 (an empty TransporterConfig stays empty). A week battle's board
	/// may run longer (LoadingMain reads up to twice PANHEIGHT rows), every grid as long as its
	/// PanConfig: the rows below the view come in as the board sinks. SpecialBlocks: "id"count|;
	/// BigBlocks: "id"x"y"life|; CollectBlocks: "id"value"value|; CollectSpots: "x"y|.
	/// </summary>
	public class LevelPanData : CSVData
	{
		#region member
		private List<List<int>> m_PanConfig;
		private List<List<int>> m_BlockConfig;
		private List<List<int>> m_BuffConfig;
		private List<List<int>> m_ExtraBlocks;
		private List<List<int>> m_TransporterConfig;
		private Dictionary<int, int> m_SpecialBlocks = new Dictionary<int, int>( );
		/// <summary>
		/// Parallel lists: the i-th cell in BigBlocks[id] has the i-th life in BigblockLifes[id].
		/// </summary>
		private Dictionary<int, List<Coordinate>> m_BigBlocks = new Dictionary<int, List<Coordinate>>( );
		private Dictionary<int, List<int>> m_BigblockLifes = new Dictionary<int, List<int>>( );
		private Dictionary<int, List<int>> m_CollectBlocks = new Dictionary<int, List<int>>( );
		private List<Coordinate> m_CollectSpots;
		private int m_BombCD;
		private bool m_IsLevelHadBet;
		#endregion

		#region property
		public List<List<int>> PanConfig
		{
			get
			{
				return m_PanConfig;
			}
		}

		public List<List<int>> BlockConfig
		{
			get
			{
				return m_BlockConfig;
			}
		}

		public List<List<int>> BuffConfig
		{
			get
			{
				return m_BuffConfig;
			}
		}

		public List<List<int>> ExtraBlocks
		{
			get
			{
				return m_ExtraBlocks;
			}
		}

		public List<List<int>> TransporterConfig
		{
			get
			{
				return m_TransporterConfig;
			}
		}

		public Dictionary<int, int> SpecialBlocks
		{
			get
			{
				return m_SpecialBlocks;
			}
		}

		public Dictionary<int, List<Coordinate>> BigBlocks
		{
			get
			{
				return m_BigBlocks;
			}
		}

		public Dictionary<int, List<int>> BigblockLifes
		{
			get
			{
				return m_BigblockLifes;
			}
		}

		public Dictionary<int, List<int>> CollectBlocks
		{
			get
			{
				return m_CollectBlocks;
			}
		}

		public List<Coordinate> CollectSpots
		{
			get
			{
				return m_CollectSpots;
			}
		}

		public int BombCD
		{
			get
			{
				return m_BombCD;
			}
		}

		public bool IsLevelHadBet
		{
			get
			{
				return m_IsLevelHadBet;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			// At least PANHEIGHT rows, and more when the list is longer; this row count then sizes
			// the next four grids.
			m_PanConfig = Grid( cu.GetIntList, true, CoreDefine.PANHEIGHT );
			m_BlockConfig = Grid( cu.GetIntList, true, m_PanConfig.Count );
			m_BuffConfig = Grid( cu.GetIntList, true, m_PanConfig.Count );
			m_ExtraBlocks = Grid( cu.GetIntList, true, m_PanConfig.Count );
			m_TransporterConfig = Grid( cu.GetIntList, false, m_PanConfig.Count );
			foreach( List<int> values in Groups( cu.GetString ) )
			{
				// When an id repeats, the last group for it wins.
				m_SpecialBlocks[ values[ 0 ] ] = values[ 1 ];
			}
			foreach( List<int> values in Groups( cu.GetString ) )
			{
				if( !m_BigBlocks.ContainsKey( values[ 0 ] ) )
				{
					m_BigBlocks[ values[ 0 ] ] = new List<Coordinate>( );
					m_BigblockLifes[ values[ 0 ] ] = new List<int>( );
				}
				m_BigBlocks[ values[ 0 ] ].Add( new Coordinate( values[ 1 ], values[ 2 ] ) );
				m_BigblockLifes[ values[ 0 ] ].Add( values[ 3 ] );
			}
			foreach( List<int> values in Groups( cu.GetString ) )
			{
				// Keeps every number after the id, so a lone id gives an empty list, and a later
				// group with the same id replaces it.
				m_CollectBlocks[ values[ 0 ] ] = values.GetRange( 1, values.Count - 1 );
			}
			m_CollectSpots = cu.GetCoordList;
			m_BombCD = cu.GetInt;
			m_IsLevelHadBet = cu.GetBool;
			return true;
		}

		static List<List<int>> Grid( List<int> ids, bool fill, int rows )
		{
			List<List<int>> grid = new List<List<int>>( );
			if( ids.Count == 0 && !fill )
			{
				return grid;
			}
			// Row count is the larger of rows and the id count rounded up to whole rows:
			// 2*PANWIDTH+1 ids with rows 1 give 3 rows, the third holding one id and then zeros.
			for( int r = 0; r < System.Math.Max( rows, ( ids.Count + CoreDefine.PANWIDTH - 1 ) / CoreDefine.PANWIDTH ); r++ )
			{
				List<int> row = new List<int>( );
				for( int c = 0; c < CoreDefine.PANWIDTH; c++ )
				{
					int i = r * CoreDefine.PANWIDTH + c;
					// Cells past the end of the list read as 0, the empty id.
					row.Add( i < ids.Count ? ids[ i ] : 0 );
				}
				grid.Add( row );
			}
			return grid;
		}

		static List<List<int>> Groups( string text )
		{
			List<List<int>> groups = new List<List<int>>( );
			foreach( string item in text.Split( CSVUtility.ListSeparator ) )
			{
				// Skips empty pieces, so a trailing separator or an empty column adds no group.
				if( item.Length > 0 )
				{
					List<int> values = new List<int>( );
					foreach( string value in item.Split( CSVUtility.PairSeparator ) )
					{
						values.Add( CSVUtility.ToInt( value ) );
					}
					groups.Add( values );
				}
			}
			return groups;
		}
	}
}
