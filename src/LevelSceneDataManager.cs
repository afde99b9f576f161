/*
 * A single shared table of world-map scene rows, with a lookup from a LevelScene value to its
 * scene name.
 */
namespace Garvibex
{
	/// <summary>
	/// The scenes of the world map.
	/// </summary>
	public class LevelSceneDataManager : GameDataBase< LevelSceneData >
	{
		private LevelSceneDataManager( )
		{
		}
		private static LevelSceneDataManager m_Instance = new LevelSceneDataManager( );
		public static LevelSceneDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		public string GetSceneName( LevelScene scene )
		{
			// Casts the LevelScene to int because rows are keyed by that value.
			return GetSafeData( ( int )scene ).SceneName;
		}
	}
}
