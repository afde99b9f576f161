/*
 * Singleton table of PanBlockData rows; ContainsKey reports whether a row with the given ID is
 * present, so callers can check before calling GetData.
 */
namespace Garvibex
{
	public class PanBlockDataManager : GameDataBase<PanBlockData>
	{
		private PanBlockDataManager( )
		{
		}

        private static PanBlockDataManager m_Instance = new PanBlockDataManager();
		public bool ContainsKey( int id )
		{
			if( m_DataList.ContainsKey( id ) )
			{
				return true;
			}
			return false;
		}
		public static PanBlockDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
