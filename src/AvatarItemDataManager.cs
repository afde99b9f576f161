namespace Garvibex
{
	/// <summary>
	/// Shared lookup of AvatarItemData rows, one instance for the game.
	/// </summary>
	public class AvatarItemDataManager : GameDataBase< AvatarItemData >
	{
		private AvatarItemDataManager( )
		{
		}
		private static AvatarItemDataManager m_Instance = new AvatarItemDataManager( );
		public static AvatarItemDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}
	}
}
