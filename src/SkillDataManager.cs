namespace Garvibex
{
	/// <summary>
	/// Shared lookup of SkillData rows, one instance for the game.
	/// </summary>
	public class SkillDataManager : GameDataBase< SkillData >
	{
		private SkillDataManager( )
		{
		}
		private static SkillDataManager m_Instance = new SkillDataManager( );
		public static SkillDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
