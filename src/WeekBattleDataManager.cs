namespace Garvibex
{
	/// <summary>
	/// Shared lookup of WeekBattleData rows, one instance for the game.
	/// </summary>
	public class WeekBattleDataManager : GameDataBase< WeekBattleData >
	{
		private WeekBattleDataManager( )
		{
		}
		private static WeekBattleDataManager m_Instance = new WeekBattleDataManager( );
		public static WeekBattleDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
