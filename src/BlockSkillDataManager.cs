/*
 * Exposes the single BlockSkillData table through Instance; the private constructor leaves the
 * static field as the only instance.
 */
namespace Garvibex
{
	public class BlockSkillDataManager : GameDataBase< BlockSkillData >
	{
		private BlockSkillDataManager( )
		{
		}
        private static BlockSkillDataManager m_Instance = new BlockSkillDataManager();
		public static BlockSkillDataManager Instance
		{
			get
			{
                
				return m_Instance;
			}
		}
	}
}
