/*
 * Singleton table of CoreBlockTriggerData rows, which BlockInstanceData looks up by trigger ID
 * during parsing.
 */
namespace Garvibex
{
	public class BlockTriggerDataManager : GameDataBase< CoreBlockTriggerData >
	{
		private BlockTriggerDataManager( ){}
        private static BlockTriggerDataManager m_Instance = new BlockTriggerDataManager();
		public static BlockTriggerDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
