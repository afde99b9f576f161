/*
 * Describes a block's turn behaviour: a life countdown, a DIY flag, a role, what triggers the
 * turn, turn type and buff values, the range of affected blocks as a FindBlockMethods value with
 * an argument, and what happens afterwards. ParseCSV reads these after the ID and description in a
 * fixed column order, casting the enum columns from integers. CopyDataFrom copies every field,
 * including the description.
 */
namespace Garvibex
{
	public class CoreTurnData : CSVData
	{
		public CoreTurnData( )
		{
		}

		//member
		private string m_description;
		private int m_lifeCD;
		private bool m_canDiy;
		private TurnRole m_role;
		private WorkTrigger m_turnTrigger;
		private int m_turnType;
		private int m_turnBuff;
		private FindBlockMethods m_turnRange;
		private int m_turnRangeArg1;
		private AfterTurnType m_afterTurn;

		//member func
		public string Description
		{
			get
			{
				return m_description;
			}
		}

		/// <summary>
		/// LifeCD is the only value with a setter, so it alone can change after parsing.
		/// </summary>
		public int LifeCD
		{
			get
			{
				return m_lifeCD;
			}
            set
            {
                m_lifeCD = value;
            }
		}

		public bool CanDiy
		{
			get
			{
				return m_canDiy;
			}
		}

		public TurnRole TurnRole
		{
			get
			{
				return m_role;
			}
		}

		public WorkTrigger TurnTrigger
		{
			get
			{
				return m_turnTrigger;
			}
		}

		public int TurnType
		{
			get
			{
				return m_turnType;
			}
		}

		public int TurnBuff
		{
			get
			{
				return m_turnBuff;
			}
		}

		public FindBlockMethods TurnRange
		{
			get
			{
				return m_turnRange;
			}
		}

		public int TurnRangeArg1
		{
			get
			{
				return m_turnRangeArg1;
			}
		}

		public AfterTurnType AfterTurn
		{
			get
			{
				return m_afterTurn;
			}
		}
		public override bool ParseCSV( string[] ItemData )
		{
			bool result = true;
			// Each Get call consumes the next column, so the read order below is the table's
			// column order; the method always returns true.
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_description = cu.GetString;
			m_lifeCD = cu.GetInt;
			m_canDiy = cu.GetBool;
			m_role = ( TurnRole )cu.GetInt; 
			m_turnTrigger = ( WorkTrigger )cu.GetInt;
			m_turnType = cu.GetInt;
			m_turnBuff = cu.GetInt;
			m_turnRange = ( FindBlockMethods )cu.GetInt;
			m_turnRangeArg1 = cu.GetInt;
			m_afterTurn = ( AfterTurnType )cu.GetInt;
			return result;
		}

		public void CopyDataFrom( CoreTurnData data )
		{
			m_Id = data.Id;
			m_description = data.Description;
			m_lifeCD = data.LifeCD;
			m_turnTrigger = data.TurnTrigger;
			m_turnType = data.TurnType;
			m_turnBuff = data.TurnBuff;
			m_turnRange = data.TurnRange;
			m_turnRangeArg1 = data.TurnRangeArg1;
			m_afterTurn = data.AfterTurn;
			m_canDiy = data.CanDiy;
			m_role = data.TurnRole;
		}
	}	
}
