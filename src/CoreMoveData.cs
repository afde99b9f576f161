/*
 * Holds two movement flags, Fall and Switch, read as booleans after the ID; CopyDataFrom
 * overwrites the ID and both flags from another record.
 */
namespace Garvibex
{
	public class CoreMoveData : CSVData
	{
		public CoreMoveData( )
		{
		}

		//member
		private bool m_fall;
		private bool m_switch;	

		//member func
		public bool Fall
		{
			get
			{
				return m_fall;
			}
		}

		public bool Switch
		{
			get
			{
				return m_switch;
			}
		}
		public override bool ParseCSV( string[] ItemData )
		{
			bool result = true;
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_fall = cu.GetBool;
			m_switch = cu.GetBool;
			return result;
		}

		public void CopyDataFrom( CoreMoveData data )
		{
			m_Id = data.Id;
			m_fall = data.Fall;
			m_switch = data.Switch;
		}
	}	
}
