/*
 * Holds one pan block row: names, flags, an index, scores and the IDs of its move, eliminate and
 * effect records. ParseCSV reads the columns in order and then resolves the three IDs through
 * their managers. CopyDataFrom copies values from another instance, writing sub-records field by
 * field into the objects this one already holds. Name adds an eliminate-argument suffix in some
 * cases, while PureName always gives the stored name.
 */
using System;

namespace Garvibex
{
	public class PanBlockData : CSVData
	{
		/// <summary>
		/// The sub-records start as new objects so that Name and CopyDataFrom can use them before
		/// ParseCSV. A fresh eliminate record has argument 0, so Name then returns the plain name.
		/// </summary>
		public PanBlockData( )
		{
			m_moveData = new CoreMoveData( );
			m_eliminateData = new CoreEliminateData( );
			m_effectData = new BlockEffectData( );
		}

		//member		
		private string m_description;
		private string m_name;
		private string m_editorName;

		private int m_moveDataID;
		private int m_eliminateDataID;

		
		private CoreMoveData m_moveData;
		private CoreEliminateData m_eliminateData;
		
		private bool m_canPlaceBlock;
		private bool m_needCollect;
		private int m_index;

		private int m_score;
        private int m_targetScore;

		private bool m_canUseFan;

		private int m_effectId;
		private BlockEffectData m_effectData;

		//member func
		public string Description
		{
			get
			{
				return m_description;
			}
		}
		/// <summary>
		/// Adds the eliminate argument as a suffix when the eliminate type is Nearby or Invalid and
		/// the argument is nonzero, so the name "Pan" with argument 3 gives "Pan_3". Any other
		/// type, or an argument of 0, returns the stored name.
		/// </summary>
		public string Name
		{
			get
			{
				if( m_eliminateData.EliminateType == CoreEliminateType.Nearby 
					|| m_eliminateData.EliminateType == CoreEliminateType.Invalid )
				{
					if( m_eliminateData.EliminateArg1 != 0 )
					{
						return string.Format( "{0}_{1}"
                            , m_name
                            , m_eliminateData.EliminateArg1.ToString() );
					}
				}
				return m_name;

			}
		}

		public string PureName
		{
			get
			{
				return m_name;
			}
		}

		public string EditorName
		{
			get
			{
				return m_editorName;
			}
		}

		public CoreMoveData MoveData
		{
			get
			{
				return m_moveData;
			}
		}

		public CoreEliminateData EliminateData
		{
			get
			{
				return m_eliminateData;
			}
		}

		public bool CanPlaceBlock
		{
			get
			{
				return m_canPlaceBlock;
			}
            set
            {
                m_canPlaceBlock = value;
            }
		}

		public bool NeedCollect
		{
			get
			{
				return m_needCollect;
			}
		}

		public int Index
		{
			get
			{
				return m_index;
			}
            set
            {
                m_index = value;
            }
		}

		public int Score
		{
			get
			{
				return m_score;
			}
		}

        public int TargetScore
        {
            get
            {
                return m_targetScore;
            }
        }

		public bool CanUseFan
		{
			get
			{
				return m_canUseFan;
			}
		}
		public BlockEffectData EffectData
		{
			get
			{
				return m_effectData;
			}
		}

		public override bool ParseCSV( string[] ItemData )
		{
			bool result = true;
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_description = cu.GetString;
			m_name = cu.GetString;
			m_editorName = cu.GetString;
			m_moveDataID = cu.GetInt;
			m_eliminateDataID = cu.GetInt;
			m_canPlaceBlock = cu.GetBool;
			m_needCollect = cu.GetBool;
			m_index = cu.GetInt;
			m_score = cu.GetInt;
            m_targetScore = cu.GetInt;
			m_canUseFan = cu.GetBool;
			m_effectId = cu.GetInt;
			
			m_moveData = MoveDataManager.Instance.GetData( m_moveDataID );
			m_eliminateData = EliminateDataManager.Instance.GetData( m_eliminateDataID );
			m_effectData = BlockEffectDataManager.Instance.GetData( m_effectId );
			return result;
		}

		public void CopyDataFrom( PanBlockData data )
		{
			m_Id = data.Id;
			m_description = data.Description;
			// PureName is used instead of Name so the suffix is not baked into the stored name;
			// copying through Name would store "Pan_3" and then display "Pan_3_3".
			m_name = data.PureName;
			m_editorName = data.EditorName;
			// The stored IDs are taken from the source's resolved sub-records.
			m_moveDataID = data.MoveData.Id;
			m_eliminateDataID = data.EliminateData.Id;
			m_moveData.CopyDataFrom( data.MoveData );
			m_eliminateData.CopyDataFrom( data.EliminateData );
			m_effectData.CopyDataFrom( data.EffectData );
			m_canPlaceBlock = data.CanPlaceBlock;
			m_needCollect = data.NeedCollect;
			m_index = data.Index;
			m_score = data.Score;
            m_targetScore = data.TargetScore;
			m_canUseFan = data.CanUseFan;
		}
	}
}
