/*
 * Holds an explode range as a FindBlockMethods value plus one integer argument. ParseCSV reads the
 * ID, the type and the argument in that order. Both values have setters, and CopyDataFrom copies
 * them together with the ID.
 */
namespace Garvibex
{
	public class CoreExplodeData : CSVData
	{
		public CoreExplodeData( )
		{
		}

		//member
		private FindBlockMethods m_explodeType;
		private int m_explodeArg1;

		//member func
		public FindBlockMethods ExplodeType
		{
			get
			{
				return m_explodeType;
			}
            set
            {
                m_explodeType = value;
            }
		}
		
		public int ExplodeArg1
		{
			get
			{
				return m_explodeArg1;
			}
            set
            {
                m_explodeArg1 = value;
            }
		}

		public override bool ParseCSV( string[] ItemData )
		{
			bool result = true;
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			// The cast accepts any integer, including ones with no named member.
			m_explodeType = ( FindBlockMethods )cu.GetInt;
			m_explodeArg1 = cu.GetInt;
			return result;
		}

		public void CopyDataFrom( CoreExplodeData data )
		{
			m_Id = data.Id;
			m_explodeType = data.ExplodeType;
			m_explodeArg1 = data.ExplodeArg1;
		}
	}	
}
