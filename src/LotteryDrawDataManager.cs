/*
 * A single shared draw table; weighted picking and item listing come from LotteryDataBase.
 */
namespace Garvibex
{
	/// <summary>
	/// The store's draw.
	/// </summary>
	public class LotteryDrawDataManager : LotteryDataBase
	{
		private LotteryDrawDataManager( )
		{
		}
		private static LotteryDrawDataManager m_Instance = new LotteryDrawDataManager( );
		public static LotteryDrawDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
