/*
 * Holds a block's elimination settings: an elimination type and argument, an auto-recover flag
 * with its countdown value, and a flag for elimination by skill. ParseCSV reads these after the ID
 * in a fixed column order, and CopyDataFrom copies all of them.
 */
namespace Garvibex
{
	public class CoreEliminateData : CSVData
	{
		public CoreEliminateData( )
		{
		}

		//member
		private CoreEliminateType m_eliminateType;
		private int m_eliminateArg1;
		private bool m_autoRecover;
		private int m_recoverCD;
		private bool m_canEliminateBySkill;
		//member func
		public CoreEliminateType EliminateType
		{
			get
			{
				return m_eliminateType;
			}
		}

		/// <summary>
		/// EliminateArg1 and RecoverCD have setters, so they can change after parsing.
		/// PanBlockData.Name reads EliminateArg1 when it builds its suffixed name.
		/// </summary>
		public int EliminateArg1
		{
			get
			{
				return m_eliminateArg1;
			}
            set
            {
                m_eliminateArg1 = value;
            }
		}

		public bool AutoRecover
		{
			get
			{
				return m_autoRecover;
			}
		}

		public int RecoverCD
		{
			get
			{
				return m_recoverCD;
			}
            set
            {
                m_recoverCD = value;
            }
		}

		public bool CanEliminateBySkill
		{
			get
			{
				return m_canEliminateBySkill;
			}
		}
		public override bool ParseCSV( string[] ItemData )
		{
			bool result = true;
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_eliminateType = ( CoreEliminateType )cu.GetInt;
			m_eliminateArg1 = cu.GetInt;
			m_autoRecover = cu.GetBool;
			m_recoverCD = cu.GetInt;
			m_canEliminateBySkill = cu.GetBool;
			
			return result;
		}

		public void CopyDataFrom( CoreEliminateData data )
		{
			m_Id = data.Id;
			m_eliminateType = data.EliminateType;
			m_eliminateArg1 = data.EliminateArg1;
			m_autoRecover = data.AutoRecover;
			m_recoverCD = data.RecoverCD;
			m_canEliminateBySkill = data.CanEliminateBySkill;
		}
	}	
}
