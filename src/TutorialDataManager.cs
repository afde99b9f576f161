using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
	/// <summary>
	/// The tutorials and where they start.
	/// </summary>
	public class TutorialDataManager : GameDataBase< TutorialData >
	{
		private TutorialDataManager( )
		{
		}
		private static TutorialDataManager m_Instance = new TutorialDataManager( );
		public static TutorialDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// The tutorial not yet done that starts at this level in this way; null when none.
		/// </summary>
		public TutorialData GetCanStartTutorialData( int levelId, TutorialStartType type )
		{
			foreach( TutorialData data in GetAllData( ) )
			{
				if( data.LevelId == levelId && data.StartType == type
					&& !Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete( ( TutorialType )data.Id ) )
				{
					return data;
				}
			}
			return null;
		}
	}
}
