using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// A character: name, model, skills and texts; CanUse marks the ones a player can own.
	/// </summary>
	public class CharacterData : CSVData
	{
		#region member
		private string m_Name;
		private int m_ModelId;
		private string m_Icon;
		private bool m_IsHero;
		private bool m_CanUse;
		private int m_NormalSkill;
		private List<int> m_ActiveSkill;
		private List<int> m_PassiveSkill;
		private string m_CharDes;
		private string m_CharAtkDes;
		private string m_IdleSound;
		private int m_Hp;
		private int m_Atk;
		private int m_AtkRound;
		#endregion

		#region property
		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		public int ModelId
		{
			get
			{
				return m_ModelId;
			}
		}

		public string Icon
		{
			get
			{
				return m_Icon;
			}
		}

		public bool IsHero
		{
			get
			{
				return m_IsHero;
			}
		}

		public bool CanUse
		{
			get
			{
				return m_CanUse;
			}
		}

		public int NormalSkill
		{
			get
			{
				return m_NormalSkill;
			}
		}

		public List<int> ActiveSkill
		{
			get
			{
				return m_ActiveSkill;
			}
		}

		public List<int> PassiveSkill
		{
			get
			{
				return m_PassiveSkill;
			}
		}

		public string CharDes
		{
			get
			{
				return m_CharDes;
			}
		}

		public string CharAtkDes
		{
			get
			{
				return m_CharAtkDes;
			}
		}
		/// <summary>
		/// An enemy's health.
		/// </summary>
		public int Hp
		{
			get
			{
				return m_Hp;
			}
		}

		/// <summary>
		/// A team member's damage for each block the team clears.
		/// </summary>
		public int Atk
		{
			get
			{
				return m_Atk;
			}
		}

		/// <summary>
		/// An enemy moves once every AtkRound turns of the player's.
		/// </summary>
		public int AtkRound
		{
			get
			{
				return m_AtkRound;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_Name = cu.GetString;
			m_ModelId = cu.GetInt;
			m_Icon = cu.GetString;
			m_IsHero = cu.GetBool;
			m_CanUse = cu.GetBool;
			m_NormalSkill = cu.GetInt;
			m_ActiveSkill = cu.GetIntList;
			m_PassiveSkill = cu.GetIntList;
			m_CharDes = cu.GetString;
			m_CharAtkDes = cu.GetString;
			m_IdleSound = cu.GetString;
			m_Hp = cu.GetInt;
			m_Atk = cu.GetInt;
			m_AtkRound = cu.GetInt;
			return true;
		}

		public string GetIdleSound( )
		{
			return m_IdleSound;
		}
	}
}
