using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;

namespace Garvibex
{
	/// <summary>
	/// The star rewards of the world map's scenes.
	/// </summary>
	public class StarQuestDataManager : GameDataBase< StarQuestData >
	{
		private StarQuestDataManager( )
		{
		}
		private static StarQuestDataManager m_Instance = new StarQuestDataManager( );
		public static StarQuestDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// Each scene's quest: ready once the scene's stars reach NeedStar, complete once claimed.
		/// </summary>
		public Dictionary<LevelScene, UserStarQuestData> GetNowQuestData( )
		{
			Dictionary<LevelScene, UserStarQuestData> quests = new Dictionary<LevelScene, UserStarQuestData>( );
			foreach( StarQuestData data in GetAllData( ) )
			{
				LevelScene scene = ( LevelScene )data.Id;
				int stars = Singleton<UserDataManager>.Instance.UserLevelData.GetLevelSceneStarCount( scene );
				UIRewardType type = stars >= data.NeedStar ? UIRewardType.CanReward : UIRewardType.InProgress;
				if( Singleton<UserDataManager>.Instance.UserCurrencyData.IsStarQuestRewardGet( data.Id ) )
				{
					type = UIRewardType.Complete;
				}
				quests[ scene ] = new UserStarQuestData( type );
			}
			return quests;
		}
	}
}
