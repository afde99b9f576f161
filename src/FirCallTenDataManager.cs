namespace Garvibex
{
	/// <summary>
	/// The player's first ten draw.
	/// </summary>
	public class FirCallTenDataManager : LotteryDataBase
	{
		private FirCallTenDataManager( )
		{
		}
		private static FirCallTenDataManager m_Instance = new FirCallTenDataManager( );
		public static FirCallTenDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
