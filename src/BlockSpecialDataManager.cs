/*
 * Gives one table of CoreBlockSpecialData rows, created by a static initializer and reachable only
 * through Instance.
 */
namespace Garvibex
{
	public class BlockSpecialDataManager : GameDataBase< CoreBlockSpecialData >
	{
		private BlockSpecialDataManager( )
		{
		}
        private static BlockSpecialDataManager m_Instance = new BlockSpecialDataManager();
		public static BlockSpecialDataManager Instance
		{
			get
			{
                
				return m_Instance;
			}
		}
	}
}
