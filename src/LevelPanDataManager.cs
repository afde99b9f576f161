namespace Garvibex
{
	/// <summary>
	/// Shared lookup of LevelPanData rows, one instance for the game.
	/// </summary>
	public class LevelPanDataManager : GameDataBase< LevelPanData >
	{
		private LevelPanDataManager( )
		{
		}
		private static LevelPanDataManager m_Instance = new LevelPanDataManager( );
		public static LevelPanDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
