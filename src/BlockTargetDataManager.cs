/*
 * Singleton table of CoreBlockTargetData rows; the private constructor leaves Instance as the only
 * way to reach it.
 */
namespace Garvibex
{
	public class BlockTargetDataManager : GameDataBase< CoreBlockTargetData >
	{
		private BlockTargetDataManager( ){}
        private static BlockTargetDataManager m_Instance = new BlockTargetDataManager();
		public static BlockTargetDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
