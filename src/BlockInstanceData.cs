/*
 * Holds one block type's row from a CSV table together with the sub-records its IDs point to.
 * ParseCSV reads the columns in a fixed order. It keeps the scalar settings directly and resolves
 * the stored IDs through the move, match, eliminate, explode, turn, auto-move, trigger and effect
 * managers. CopyDataFrom fills an existing instance from another, copying each sub-record's fields
 * into the objects this instance already references instead of replacing them. GetAddSubImage
 * turns the add type and its argument into an image name.
 */
using System.Collections.Generic;

namespace Garvibex
{
	public class BlockInstanceData : CSVData
	{
		/// <summary>
		/// Starts every string and list empty and every sub-record as a new object, so no reference
		/// field is null until ParseCSV or a setter assigns one, and CopyDataFrom always has
		/// objects to write into.
		/// </summary>
		public BlockInstanceData( )
		{
			m_name = string.Empty;
			m_description = string.Empty;
			m_aniName = string.Empty;
			m_prefab = string.Empty;
			m_maskName = string.Empty;
			m_editorName = string.Empty;

			m_canCollect = false;
			m_relocate = false;
			m_autoMoveID = 0;
			m_canTrigger = false;
			m_blockTriggerID = 0;
			m_blockCollectID = 0;
			m_addType = AddType.None;
			m_addArg = 0;
			m_fxID = 0;
			m_explodeDown = false;
            m_explodeNear = false;
            m_expTime = 0f;

            m_score = 0;
            m_targetScore = 0;

			m_canUseFan = false;
			m_chooseFX = string.Empty;
			m_chooseHalo = string.Empty;
            m_flyCharID = 0;
            m_fallFx = string.Empty;

            m_canPlayEmotion = false;
            m_hitCharID = 0;

			m_blockSize = new List<int>( );
            m_generateBlockIds = new List<int>();
			
			// A new instance owns these objects. CopyDataFrom copies into them field by field, so
			// copying through them leaves the source's sub-records untouched.
			m_moveData = new CoreMoveData( );
			m_matchData = new CoreMatchData( );
			m_eliminateData = new CoreEliminateData( );
			m_explodeData = new CoreExplodeData( );
			m_turnData = new CoreTurnData( );
			m_autoMoveData = new CoreAutoMoveData( );
			m_blockTriggerData = new CoreBlockTriggerData( );
			m_blockEffectData = new BlockEffectData( );
            m_blockFlyCharEffectData = new BlockEffectData();
            m_blockHitCharEffectData = new BlockEffectData();
		}

		// member
		private string m_maskName;
		private string m_name;
		private string m_description;
		private string m_aniName;
		private string m_prefab;
		private string m_editorName;

		/// <summary>
		/// The raw sub-record IDs are read only in ParseCSV, where each is passed to its manager's
		/// GetData; the properties expose the resolved objects below, not these numbers.
		/// </summary>
		private int m_moveDataID;
		private int m_matchDataID;
		private int m_eliminateDataID;
		private int m_explodeDataID;
		private bool m_canCollect;
		private int m_turnDataID;
		private bool m_relocate;
		private int m_autoMoveID;
		private bool m_canTrigger;
		private int m_blockTriggerID;
		private int m_blockCollectID;
		/// <summary>
		/// Together with m_addArg this drives GetAddSubImage, where a Move or Time type plus the
		/// argument names an image.
		/// </summary>
		private AddType m_addType;
		private int m_addArg;
		private int m_fxID;

		private bool m_explodeDown;
        private bool m_explodeNear;
        private float m_expTime;

        private int m_score;
        private int m_targetScore;

		private bool m_canUseFan;
		private string m_chooseFX;
		private string m_chooseHalo;

        private int m_flyCharID;
        private string m_fallFx;

        private bool  m_canPlayEmotion;
        private int  m_hitCharID;


		private List<int> m_blockSize;
        private List<int> m_generateBlockIds;

		private CoreMoveData m_moveData;
		private CoreMatchData m_matchData;
		private CoreEliminateData m_eliminateData;
		private CoreExplodeData m_explodeData;
		private CoreTurnData m_turnData;
		private CoreAutoMoveData m_autoMoveData;
		private CoreBlockTriggerData m_blockTriggerData;
		private BlockEffectData m_blockEffectData;

        private BlockEffectData m_blockFlyCharEffectData;
        private BlockEffectData m_blockHitCharEffectData;

		// member func
		public string Prefab
		{
			get
			{
				return m_prefab;
			}
		}

		public string MaskName
		{
			get
			{
				return m_maskName;
			}
			set
			{
				m_maskName = value;
			}
		}

		public string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				m_name = value;
			}
		}

		public string AniName
		{
			get
			{
				return m_aniName;
			}
			set
			{
				m_aniName = value;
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

		public CoreMatchData MatchData
		{
			get
			{
				return m_matchData;
			}
		}

		public CoreEliminateData EliminateData
		{
			get
			{
				return m_eliminateData;
			}
		}

		/// <summary>
		/// Unlike the other sub-records, the explode record can be swapped for another object; this
		/// setter replaces the reference and copies no fields.
		/// </summary>
		public CoreExplodeData ExplodeData
		{
			get
			{
				return m_explodeData;
			}
			set
			{
				m_explodeData = value;
			}
		}

		public CoreTurnData TurnData
		{
			get
			{
				return m_turnData;
			}
		}

		public bool CanCollect
		{
			get
			{
				return m_canCollect;
			}
		}

		public bool Relocate
		{
			get
			{
				return m_relocate;
			}
		}

		public CoreAutoMoveData AutoMoveData
		{
			get
			{
				return m_autoMoveData;
			}
		}

		public bool CanTrigger
		{
			get
			{
				return m_canTrigger;
			}
		}

		public CoreBlockTriggerData BlockTriggerData
		{
			get
			{
				return m_blockTriggerData;
			}
		}

		public int BlockCollectID
		{
			get
			{
				return m_blockCollectID;
			}
            set
            {
                m_blockCollectID = value;
            }
		}

		public AddType AddType
		{
			get
			{
				return m_addType;
			}
		}

		public int AddArg
		{
			get
			{
				return m_addArg;
			}
            set
            {
                m_addArg = value;
            }
		}

		public BlockEffectData EffectData
		{
			get
			{
				return m_blockEffectData;
			}
		}

		public bool ExplodeDown
		{
			get
			{
				return m_explodeDown;
			}
		}

        public bool ExplodeNear
        {
            get
            {
                return m_explodeNear;
            }
        }

        public float ExpTime
        {
            get
            {
                return m_expTime;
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
		public string ChooseFX
		{
			get
			{
				return m_chooseFX;
			}
		}
		public string ChooseHalo
		{
			get
			{
				return m_chooseHalo;
			}
		}

        public string FallFx
        {
            get
            {
                return m_fallFx;
            }
        }

        public bool CanPlayEmotion
        {
            get 
            {
                return m_canPlayEmotion;
            }
        }
        public int HitCharID
        {
            get
            {
                return m_hitCharID;
            }
        }

		public List<int> BlockSize
		{
			get
			{
				return m_blockSize;
			}
		}
        public List<int> GenerateBlockIds
        {
            get
            {
                return m_generateBlockIds;
            }
        }

        public BlockEffectData BlockFlyCharEffectData
        {
            get
            {
                return m_blockFlyCharEffectData;
            }
        }

        public BlockEffectData BlockHitCharEffectData
        {
            get
            {
                return m_blockHitCharEffectData;
            }
        }

		/// <summary>
		/// Fills the instance from one CSV row and always returns true. Every Get call on the
		/// utility consumes the next column, so the reads below must stay in the table's column
		/// order: inserting or moving one read shifts every later field.
		/// </summary>
		public override bool ParseCSV( string[] ItemData )
		{
			bool result = true;
			CSVUtility cu = new CSVUtility( ItemData );
			
			m_Id = cu.GetInt;
			m_description = cu.GetString;
			m_prefab = cu.GetString;
			m_aniName = cu.GetString;
			m_name = cu.GetString;
			m_maskName = cu.GetString;
			m_editorName = cu.GetString;
			
			m_moveDataID = cu.GetInt;
			m_matchDataID = cu.GetInt;
			m_eliminateDataID = cu.GetInt;
			m_explodeDataID = cu.GetInt;
			m_canCollect = cu.GetBool;
			m_turnDataID = cu.GetInt;
			m_relocate = cu.GetBool;
			m_autoMoveID = cu.GetInt;
			m_canTrigger = cu.GetBool;
			m_blockTriggerID = cu.GetInt;
			m_blockCollectID = cu.GetInt;
			// The cast accepts any integer, so a column value with no named AddType member is
			// stored as it is; GetAddSubImage then returns an empty string for it.
			m_addType = ( AddType )cu.GetInt;
			m_addArg = cu.GetInt;
			m_fxID = cu.GetInt;
			m_explodeDown = cu.GetBool;
			m_explodeNear = cu.GetBool;
            m_expTime = cu.GetFloat;

            m_score = cu.GetInt;
            m_targetScore = cu.GetInt;

			m_canUseFan = cu.GetBool;
			m_chooseFX = cu.GetString;
			m_chooseHalo = cu.GetString;
            m_flyCharID = cu.GetInt;
            m_fallFx = cu.GetString;

            // This column is read as an integer and any nonzero value counts as true (2 gives
            // true, 0 gives false), unlike the GetBool columns above.
            m_canPlayEmotion = ( cu.GetInt != 0 );
            m_hitCharID = cu.GetInt;
            
			// The two list columns come last, and both replace the empty lists created by the
			// constructor.
			m_blockSize = cu.GetIntList;
            m_generateBlockIds = cu.GetIntList;
			
			// The lookups run after all columns are read, so whatever the managers hold at this
			// moment is what gets stored. All three effect references come from the same effect
			// manager under different IDs: fx, fly-char and hit-char.
			m_moveData = MoveDataManager.Instance.GetData( m_moveDataID );
			m_matchData = MatchDataManager.Instance.GetData( m_matchDataID );
			m_eliminateData = EliminateDataManager.Instance.GetData( m_eliminateDataID );
			m_explodeData = ExplodeDataManager.Instance.GetData( m_explodeDataID );
			m_turnData = TurnDataManager.Instance.GetData( m_turnDataID );
			m_autoMoveData = AutoMoveDataManager.Instance.GetData( m_autoMoveID );
			m_blockTriggerData = BlockTriggerDataManager.Instance.GetData( m_blockTriggerID );
			m_blockEffectData = BlockEffectDataManager.Instance.GetData( m_fxID );
            m_blockFlyCharEffectData = BlockEffectDataManager.Instance.GetData( m_flyCharID );
            m_blockHitCharEffectData = BlockEffectDataManager.Instance.GetData( m_hitCharID );

			return result;
		}

		/// <summary>
		/// Sub-records are filled through their own CopyDataFrom, which writes into whichever
		/// objects this instance currently references: the constructor's own or the ones ParseCSV
		/// stored. Scalars and strings are then assigned directly.
		/// </summary>
		public void CopyDataFrom( BlockInstanceData data )
		{
			m_moveData.CopyDataFrom( data.MoveData );
			m_matchData.CopyDataFrom( data.MatchData );
			m_eliminateData.CopyDataFrom( data.EliminateData );
			m_explodeData.CopyDataFrom( data.ExplodeData );
			m_turnData.CopyDataFrom ( data.TurnData );
			m_autoMoveData.CopyDataFrom( data.AutoMoveData );
			m_blockTriggerData.CopyDataFrom( data.BlockTriggerData );
			m_blockEffectData.CopyDataFrom( data.EffectData );
            m_blockFlyCharEffectData.CopyDataFrom( data.BlockFlyCharEffectData );
            m_blockHitCharEffectData.CopyDataFrom( data.BlockHitCharEffectData );

			m_Id = data.Id;
			m_prefab = data.Prefab;
			m_maskName = data.MaskName;
			m_name = data.Name;
			m_aniName = data.AniName;
			m_editorName = data.EditorName;
			m_canCollect = data.CanCollect;
			m_relocate = data.Relocate;
			m_blockCollectID = data.BlockCollectID;
			m_canTrigger = data.CanTrigger;
			m_addType = data.AddType;
			m_addArg = data.AddArg;
            m_explodeDown = data.ExplodeDown;
            m_explodeNear = data.ExplodeNear;
            m_expTime = data.ExpTime;
            
            m_score = data.Score;
            m_targetScore = data.TargetScore;
                        
			m_canUseFan = data.CanUseFan;
			// Private fields of the source can be read directly because both objects are the same
			// class; the result is the same as reading through properties.
			m_chooseFX = data.m_chooseFX;
			m_chooseHalo = data.m_chooseHalo;
            
            m_flyCharID = data.m_flyCharID;
            m_fallFx = data.m_fallFx;

            m_canPlayEmotion = data.m_canPlayEmotion;
            m_hitCharID = data.m_hitCharID;

			// The block size list is shared by reference with the source, so later edits to it
			// show in both. The generated IDs get a new list holding copies of the values.
			m_blockSize = data.m_blockSize;
            m_generateBlockIds = new List<int>( data.m_generateBlockIds.ToArray() );
			}

        /// <summary>
        /// Builds an image name from the add type: Move gives "Block_AddMove" and Time gives
        /// "Block_AddTime", each followed by the argument, so Move with AddArg 5 returns
        /// "Block_AddMove5". Every other type returns an empty string.
        /// </summary>
        public string GetAddSubImage()
        {
            string _return = string.Empty;

            if ( m_addType == AddType.Move )
            {
                _return = "Block_AddMove";
            }
            else if ( m_addType == AddType.Time )
            {
                _return = "Block_AddTime";
            }

            // The argument is appended only when a prefix was chosen, so a None type yields an
            // empty string rather than just the number.
            if ( _return != string.Empty )
            {
                string str = m_addArg.ToString();
                _return += str;
            }

            return _return;
        }
	}
}
