namespace Garvibex
{
	/// <summary>
	/// The cash packs sold for coins.
	/// </summary>
	public class StoreCashDataManager : GameDataBase< StoreCashData >
	{
		private StoreCashDataManager( )
		{
		}
		private static StoreCashDataManager m_Instance = new StoreCashDataManager( );
		public static StoreCashDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
