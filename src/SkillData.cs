using PelviRio;

namespace Garvibex
{
	/// <summary>
	/// A skill: its kind with its argument (for a block skill, the BlockSkill row) and the effects
	/// it plays.
	/// </summary>
	public class SkillData : CSVData
	{
		#region member
		private SkillType m_Type;
		private int m_TypeArg1;
		private SkillActionData m_SkillAction;
		#endregion

		#region property
		public SkillType Type
		{
			get
			{
				return m_Type;
			}
		}

		public int TypeArg1
		{
			get
			{
				return m_TypeArg1;
			}
		}

		public SkillActionData SkillAction
		{
			get
			{
				return m_SkillAction;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_Type = ( SkillType )cu.GetInt;
			m_TypeArg1 = cu.GetInt;
			m_SkillAction = new SkillActionData( cu );
			return true;
		}
	}
}
