/*
 * Holds the six effect fields of a skill, read from a CSVUtility cursor that SkillData.ParseCSV
 * has already moved past the id, type and argument columns.
 */
namespace Garvibex
{
	/// <summary>
	/// The effects of a skill, read from its row: particle ids and the bullet prefab.
	/// </summary>
	public class SkillActionData
	{
		#region member
		private int m_PreParticle;
		private int m_AtkParticle;
		private string m_Bullet;
		private int m_BulletParticle;
		private int m_AoeParticle;
		private int m_HiterParticle;
		#endregion

		/// <summary>
		/// Each field takes the next column in turn, five ints and one string, so moving any line
		/// shifts every later column into the wrong field.
		/// </summary>
		public SkillActionData( CSVUtility cu )
		{
			m_PreParticle = cu.GetInt;
			m_AtkParticle = cu.GetInt;
			m_Bullet = cu.GetString;
			m_BulletParticle = cu.GetInt;
			m_AoeParticle = cu.GetInt;
			m_HiterParticle = cu.GetInt;
		}

		#region property
		public int PreParticle
		{
			get
			{
				return m_PreParticle;
			}
		}

		public int AtkParticle
		{
			get
			{
				return m_AtkParticle;
			}
		}

		public string Bullet
		{
			get
			{
				return m_Bullet;
			}
		}

		public int BulletParticle
		{
			get
			{
				return m_BulletParticle;
			}
		}

		public int AoeParticle
		{
			get
			{
				return m_AoeParticle;
			}
		}

		public int HiterParticle
		{
			get
			{
				return m_HiterParticle;
			}
		}
		#endregion
	}
}
