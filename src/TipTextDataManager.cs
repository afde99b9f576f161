namespace Garvibex
{
	/// <summary>
	/// Shared lookup of TipTextData rows, one instance for the game.
	/// </summary>
	public class TipTextDataManager : GameDataBase< TipTextData >
	{
		private TipTextDataManager( )
		{
		}
		private static TipTextDataManager m_Instance = new TipTextDataManager( );
		public static TipTextDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
