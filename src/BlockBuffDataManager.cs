namespace Garvibex
{
	/// <summary>
	/// Shared lookup of BlockBuffData rows, one instance for the game.
	/// </summary>
	public class BlockBuffDataManager : GameDataBase< BlockBuffData >
	{
		private BlockBuffDataManager( )
		{
		}
		private static BlockBuffDataManager m_Instance = new BlockBuffDataManager( );
		public static BlockBuffDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
