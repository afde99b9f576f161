/*
 * Serves the character reward table as one shared instance and works out each reward's state from
 * the player's current data; IsAnyRewardCanGet rebuilds the whole list on every call.
 */
using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;

namespace Garvibex
{
	/// <summary>
	/// The rewards for owning characters.
	/// </summary>
	public class CharRewardDataManager : GameDataBase< CharRewardData >
	{
		private CharRewardDataManager( )
		{
		}
		private static CharRewardDataManager m_Instance = new CharRewardDataManager( );
		public static CharRewardDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// Each reward with its state: taken, ready (enough characters owned) or in progress.
		/// </summary>
		public List<UserCharRewardData> GetAllRewardData( )
		{
			UserDataManager user = Singleton<UserDataManager>.Instance;
			int owned = 0;
			// Counts only characters that are usable and owned, so an owned character outside the
			// usable list does not count.
			foreach( int id in CharacterDataManager.Instance.GetAllCanUseCharacter( ) )
			{
				if( user.UserCharacterData.GetCharacterHad( id ) != null )
				{
					owned++;
				}
			}
			List<UserCharRewardData> list = new List<UserCharRewardData>( );
			foreach( CharRewardData data in GetAllData( ) )
			{
				UIRewardType type = UIRewardType.InProgress;
				// Taken is checked first: a collected reward stays Complete even when the owned
				// count qualifies.
				if( user.UserCurrencyData.IsCharRewardGet( data.Id ) )
				{
					type = UIRewardType.Complete;
				}
				else if( owned >= data.NeedCount )
				{
					type = UIRewardType.CanReward;
				}
				list.Add( new UserCharRewardData( data, type ) );
			}
			return list;
		}

		public bool IsAnyRewardCanGet( )
		{
			return GetAllRewardData( ).Exists( data => data.Type == UIRewardType.CanReward );
		}
	}
}
