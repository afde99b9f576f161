namespace Garvibex
{
	/// <summary>
	/// Shared lookup of WantedData rows, one instance for the game.
	/// </summary>
	public class WantedDataManager : GameDataBase< WantedData >
	{
		private WantedDataManager( )
		{
		}
		private static WantedDataManager m_Instance = new WantedDataManager( );
		public static WantedDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
