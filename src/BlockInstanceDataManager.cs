namespace Garvibex
{
	/// <summary>
	/// Shared lookup of BlockInstanceData rows, one instance for the game.
	/// </summary>
	public class BlockInstanceDataManager : GameDataBase< BlockInstanceData >
	{
		private BlockInstanceDataManager( )
		{
		}
		private static BlockInstanceDataManager m_Instance = new BlockInstanceDataManager( );
		public static BlockInstanceDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
