namespace Garvibex
{
	/// <summary>
	/// Shared lookup of UnLockLevelData rows, one instance for the game.
	/// </summary>
	public class UnLockLevelDataManager : GameDataBase< UnLockLevelData >
	{
		private UnLockLevelDataManager( )
		{
		}
		private static UnLockLevelDataManager m_Instance = new UnLockLevelDataManager( );
		public static UnLockLevelDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
