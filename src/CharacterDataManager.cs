using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// The character table.
	/// </summary>
	public class CharacterDataManager : GameDataBase< CharacterData >
	{
		private CharacterDataManager( )
		{
		}
		private static CharacterDataManager m_Instance = new CharacterDataManager( );
		public static CharacterDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// The ids of the characters a player can own, in table order.
		/// </summary>
		public List<int> GetAllCanUseCharacter( )
		{
			List<int> ids = new List<int>( );
			foreach( CharacterData data in GetAllData( ) )
			{
				if( data.CanUse )
				{
					ids.Add( data.Id );
				}
			}
			return ids;
		}
	}
}
