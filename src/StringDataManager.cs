namespace Garvibex
{
	/// <summary>
	/// The string table: the text of each string id.
	/// </summary>
	public class StringDataManager : GameDataBase< StringData >
	{
		private StringDataManager( )
		{
		}
		private static StringDataManager m_Instance = new StringDataManager( );
		public static StringDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		public string GetString( int id )
		{
			return GetSafeData( id ).Text ?? string.Empty;
		}
	}
}
