namespace Garvibex
{
	/// <summary>
	/// Shared lookup of TipImageData rows, one instance for the game.
	/// </summary>
	public class TipImageDataManager : GameDataBase< TipImageData >
	{
		private TipImageDataManager( )
		{
		}
		private static TipImageDataManager m_Instance = new TipImageDataManager( );
		public static TipImageDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
