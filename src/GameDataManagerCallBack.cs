using PelviRio;

namespace Garvibex
{
	/// <summary>
	/// GameDataManager's hand-on to GameManager once the tables are loaded.
	/// </summary>
	public partial class GameDataManager
	{
		partial void InitGameDataEnd( )
		{
			Singleton<GameManager>.Instance.InitGameDataCallBack( );
		}
	}
}
