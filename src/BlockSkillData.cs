/*
 * Holds one skill's settings parsed from a CSV row: its type, round count, attach type, fly
 * effects, how targets are found and what they turn into, and preference rules. ParseCSV reads the
 * columns in a fixed order, casts the enum columns from integers and builds a BlockSize from a
 * list column. CopyDataFrom copies values from another instance and shares list references with
 * it.
 */
using System.Collections.Generic;

namespace Garvibex
{
	public class BlockSkillData:CSVData
	{
		public BlockSkillData( )
		{
		}

		//member
		private string m_Name;
		private BSType m_type;
		private int m_lastRound;
		private BSAttachType m_attachType;
		private string m_flyEffect;
		private FindBlockMethods m_toTargetType;
		private int m_toTargetArg0;
		private int m_toTargetArg1;
		private BlockSize m_toTargetArg2;
		private List<Coordinate> m_centers;
		private List<int> m_toType;
		private int m_toBuffType;
		private int m_arg0;
		private int m_arg1;
		private string m_profilename; 
		private PreferType m_preferType;
		private List<int> m_preferList;
		private bool m_shouldFindAll;
		private string m_flyEndEffect;
		private int m_skillArg;
		//member func
		public string Name
		{
			get
			{
				return m_Name;
			}
		}
		
		public BSAttachType AttachType
		{
			get
			{
				return m_attachType;
			}
		}
		
		public string FlyName
		{
			get
			{
				return m_flyEffect;
			}
		}
		
		public FindBlockMethods ToTargetType
		{
			get
			{
				return m_toTargetType;
			}
		}
		
		public int ToTargetArg0
		{
			get
			{
				return m_toTargetArg0;
			}
		}
		
		public int ToTargetArg1
		{
			get
			{
				return m_toTargetArg1;
			}
		}
		
		public BlockSize ToTargetArg2
		{
			get
			{
				return m_toTargetArg2;
			}
		}
		
		public List<int> ToType
		{
			get
			{
				return m_toType;
			}
		}
		
		public int ToBuffType
		{
			get
			{
				return m_toBuffType;
			}
		}
		public int ToArg0
		{
			get
			{
				return m_arg0;
			}
		}
		public int ToArg1
		{
			get
			{
				return m_arg1;
			}
		}
		
		public List< Coordinate > Centers
		{
			get
			{
				return m_centers;
			}
		}
		public BSType SkillType
		{
			get
			{
				return m_type;
			}
		}
		
		/// <summary>
		/// LastRound and ProfileName are the only values with setters, so they alone can change
		/// after parsing.
		/// </summary>
		public int LastRound
		{
			get
			{
				return m_lastRound;
			}
			set
			{
				m_lastRound = value;
			}
		}
		
		public string ProfileName
		{
			get
			{
				return m_profilename;
			}
			set
			{
				m_profilename = value;
			}
		}

		public PreferType PreferType
		{
			get
			{
				return m_preferType;
			}
		}
		
		public List< int > PreferList
		{
			get
			{
				return m_preferList;
			}
		}

		public bool ShouldFindAll
		{
			get
			{
				return m_shouldFindAll;
			}
		}

		public string FlyEndEffect
		{
			get
			{
				return m_flyEndEffect;
			}
		}
		
		public int SkillArg
		{
			get
			{
				return m_skillArg;
			}
		}
		/// <summary>
		/// Each Get call consumes the next column, so the read order here is the table's column
		/// order; the method always returns true.
		/// </summary>
		public override bool ParseCSV( string[] ItemData )
		{
			bool result = true;
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_Name = cu.GetString;
			m_type = ( BSType )cu.GetInt;
			m_lastRound = cu.GetInt;
			m_attachType = ( BSAttachType )cu.GetInt;
			m_flyEffect = cu.GetString;
			m_toTargetType = ( FindBlockMethods )cu.GetInt;
			m_toTargetArg0 = cu.GetInt;
			m_toTargetArg1 = cu.GetInt;
			// The target size column must hold at least two integers. A list of [2, 3] becomes
			// BlockSize(2, 3), any further entries are ignored, and fewer than two makes the list
			// indexer throw.
			List< int > temp = cu.GetIntList;
			m_toTargetArg2 = new BlockSize( temp[ 0 ], temp[ 1 ] );
			m_centers = cu.GetCoordList;
			m_toType = cu.GetIntList;
			m_toBuffType = cu.GetInt;
			m_arg0 = cu.GetInt;
			m_arg1 = cu.GetInt;
			m_profilename = cu.GetString;
			m_preferType = ( PreferType )cu.GetInt;
			m_preferList = cu.GetIntList;
			// Read as an integer, where any nonzero value means true.
			m_shouldFindAll = ( cu.GetInt != 0 );
			m_flyEndEffect = cu.GetString;
			m_skillArg = cu.GetInt;
			return result;
		}

		/// <summary>
		/// The target type list and the preference list are assigned by reference, so the copy and
		/// the source share them.
		/// </summary>
		public void CopyDataFrom( BlockSkillData data )
		{
			m_Id = data.Id;
			m_Name = data.Name;
			m_type = data.SkillType;
			m_lastRound = data.LastRound;
			m_attachType = data.AttachType ;
			m_flyEffect = data.FlyName ;
			m_toTargetType = data.ToTargetType;
			m_toTargetArg0 = data.ToTargetArg0 ;
			m_toTargetArg1 = data.m_toTargetArg1;
			m_toTargetArg2 = data.ToTargetArg2 ;
			m_toType = data.ToType;
			m_toBuffType = data.ToBuffType ;
			m_arg0 = data.ToArg0 ;
			m_arg1  = data.ToArg1 ;
			m_profilename = data.ProfileName;
			m_preferType = data.PreferType;
			m_preferList = data.PreferList;
			m_shouldFindAll = data.ShouldFindAll;
			m_flyEndEffect = data.FlyEndEffect;
			m_skillArg = data.SkillArg;
		}
	}
}
