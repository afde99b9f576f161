/*
 * A second singleton table of PanBlockData rows, separate from PanBlockDataManager, with the same
 * ContainsKey check on its IDs.
 */
namespace Garvibex
{
	public class TransporterDataManager : GameDataBase<PanBlockData>
	{
		private TransporterDataManager( )
		{
		}

        private static TransporterDataManager m_Instance = new TransporterDataManager();
		public bool ContainsKey( int id )
		{
			if( m_DataList.ContainsKey( id ) )
			{
				return true;
			}
			return false;
		}
		public static TransporterDataManager Instance
		{
			get
			{				
				return m_Instance;
			}
		}
	}
}
