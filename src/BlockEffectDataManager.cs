namespace Garvibex
{
	/// <summary>
	/// Shared lookup of BlockEffectData rows, one instance for the game.
	/// </summary>
	public class BlockEffectDataManager : GameDataBase< BlockEffectData >
	{
		private BlockEffectDataManager( )
		{
		}
		private static BlockEffectDataManager m_Instance = new BlockEffectDataManager( );
		public static BlockEffectDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
