/*
 * Singleton table of CoreTurnData rows; BlockInstanceData resolves turn IDs through it, and
 * ContainsKey reports whether an ID is present.
 */
namespace Garvibex
{
	public class TurnDataManager : GameDataBase< CoreTurnData >
	{
		private TurnDataManager( )
		{
		}
        private static TurnDataManager m_Instance = new TurnDataManager();
		public bool ContainsKey( int id )
		{
			if( m_DataList.ContainsKey( id ) )
			{
				return true;
			}
			return false;
		}
		public static TurnDataManager Instance{
			get
			{
                
				return m_Instance;
			}
		}		
	}
}
