namespace Garvibex
{
	/// <summary>
	/// Shared lookup of BlockCacheData rows, one instance for the game.
	/// </summary>
	public class BlockCacheDataManager : GameDataBase< BlockCacheData >
	{
		private BlockCacheDataManager( )
		{
		}
		private static BlockCacheDataManager m_Instance = new BlockCacheDataManager( );
		public static BlockCacheDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
