/*
 * Singleton table of CoreExplodeData rows; BlockInstanceData resolves its explode ID through it
 * while parsing.
 */
namespace Garvibex
{
	public class ExplodeDataManager : GameDataBase< CoreExplodeData >
	{
		private ExplodeDataManager( )
		{
		}
        private static ExplodeDataManager m_Instance = new ExplodeDataManager();
		public static ExplodeDataManager Instance
		{
			get
			{                
				return m_Instance;
			}
		}
	}	
}
