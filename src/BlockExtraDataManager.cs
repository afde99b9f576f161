namespace Garvibex
{
	/// <summary>
	/// Shared lookup of BlockExtraData rows, one instance for the game.
	/// </summary>
	public class BlockExtraDataManager : GameDataBase< BlockExtraData >
	{
		private BlockExtraDataManager( )
		{
		}
		private static BlockExtraDataManager m_Instance = new BlockExtraDataManager( );
		public static BlockExtraDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
