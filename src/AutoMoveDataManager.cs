namespace Garvibex
{
	/// <summary>
	/// Shared lookup of CoreAutoMoveData rows, one instance for the game.
	/// </summary>
	public class AutoMoveDataManager : GameDataBase< CoreAutoMoveData >
	{
		private AutoMoveDataManager( )
		{
		}
		private static AutoMoveDataManager m_Instance = new AutoMoveDataManager( );
		public static AutoMoveDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
