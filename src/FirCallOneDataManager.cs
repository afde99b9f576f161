namespace Garvibex
{
	/// <summary>
	/// The player's first single draw.
	/// </summary>
	public class FirCallOneDataManager : LotteryDataBase
	{
		private FirCallOneDataManager( )
		{
		}
		private static FirCallOneDataManager m_Instance = new FirCallOneDataManager( );
		public static FirCallOneDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
