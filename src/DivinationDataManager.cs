/*
 * Holds the one shared instance of the divination draw; the private constructor stops other code
 * from making another.
 */
namespace Garvibex
{
	/// <summary>
	/// The divination draw.
	/// </summary>
	public class DivinationDataManager : LotteryDataBase
	{
		private DivinationDataManager( )
		{
		}
		private static DivinationDataManager m_Instance = new DivinationDataManager( );
		public static DivinationDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
