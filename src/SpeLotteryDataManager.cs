namespace Garvibex
{
	/// <summary>
	/// The special draw given after many store draws.
	/// </summary>
	public class SpeLotteryDataManager : LotteryDataBase
	{
		private SpeLotteryDataManager( )
		{
		}
		private static SpeLotteryDataManager m_Instance = new SpeLotteryDataManager( );
		public static SpeLotteryDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
