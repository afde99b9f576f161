using System;
using System.Collections.Generic;
using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
	/// <summary>
	/// The events, with their kinds and the times they run.
	/// </summary>
	public class ActiveDataManager : GameDataBase< ActiveData >
	{
		private ActiveDataManager( )
		{
		}
		private static ActiveDataManager m_Instance = new ActiveDataManager( );
		public static ActiveDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// The first event of the kind, open or not; null when there is none.
		/// </summary>
		public ActiveData GetActiveDataByType( ActiveType type )
		{
			foreach( ActiveData data in GetAllData( ) )
			{
				if( data.Type == type )
				{
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// The events the event panel lists.
		/// </summary>
		public List<ActiveData> GetAllActiveData( )
		{
			return GetAllData( ).FindAll( data => data.InPanel );
		}

		/// <summary>
		/// Whether an event of the kind runs now; with needServerTime, only once the clock was
		/// set from the server.
		/// </summary>
		public bool IsActiveOpen( ActiveType type, bool needServerTime = false )
		{
			if( needServerTime && !Singleton<TimeManager>.Instance.HadServerTime( ) )
			{
				return false;
			}
			return GetAllData( ).Exists( data => data.Type == type && data.IsOpen );
		}

		/// <summary>
		/// The event of the kind that starts next; null when none is to come.
		/// </summary>
		public ActiveData GetNextActiveDataByType( ActiveType type, bool needServerTime )
		{
			if( needServerTime && !Singleton<TimeManager>.Instance.HadServerTime( ) )
			{
				return null;
			}
			DateTime now = Singleton<TimeManager>.Instance.GetTimeNow( );
			ActiveData next = null;
			foreach( ActiveData data in GetAllData( ) )
			{
				if( data.Type == type && data.StartTime > now && ( next == null || data.StartTime < next.StartTime ) )
				{
					next = data;
				}
			}
			return next;
		}

		/// <summary>
		/// Whether a week battle runs now; the player's week battle becomes that event.
		/// </summary>
		public bool CheckWeekBattleData( )
		{
			foreach( ActiveData data in GetAllData( ) )
			{
				if( data.Type == ActiveType.WeekBattle && data.IsOpen )
				{
					Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleId = data.Id;
					return true;
				}
			}
			return false;
		}
	}
}
