/*
 * Holds the single shared table of learnable block types and finds a row by its block type rather
 * than by its id.
 */
namespace Garvibex
{
	/// <summary>
	/// The block types the hero can learn.
	/// </summary>
	public class HeroLvUpDataManager : GameDataBase< HeroLvUpData >
	{
		private HeroLvUpDataManager( )
		{
		}
		private static HeroLvUpDataManager m_Instance = new HeroLvUpDataManager( );
		public static HeroLvUpDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// Scans every row and returns the first with that type, or null when none has it.
		/// </summary>
		public HeroLvUpData GetDataByBlockType( LearnBlockType type )
		{
			foreach( HeroLvUpData data in m_DataList.Values )
			{
				if( data.LearnBlockType == type )
				{
					return data;
				}
			}
			return null;
		}
	}
}
