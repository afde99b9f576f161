namespace Garvibex
{
	/// <summary>
	/// Shared lookup of SevenDayRewardData rows, one instance for the game.
	/// </summary>
	public class SevenDayRewardDataManager : GameDataBase< SevenDayRewardData >
	{
		private SevenDayRewardDataManager( )
		{
		}
		private static SevenDayRewardDataManager m_Instance = new SevenDayRewardDataManager( );
		public static SevenDayRewardDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
