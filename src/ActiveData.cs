/*
 * Holds one event row read from CSV columns and tells, by TimeManager's current time, whether the
 * event runs now or has ended.
 */
using System;
using System.Globalization;
using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
	/// <summary>
	/// An event: its kind, texts, arguments and the time it runs (local time, yyyy-MM-dd HH:mm).
	/// InPanel marks the events listed in the event panel.
	/// </summary>
	public class ActiveData : CSVData
	{
		#region member
		private ActiveType m_Type;
		private string m_ActiveName;
		private string m_ActiveIcon;
		private string m_ActiveImage;
		private int m_ActiveArg1;
		private string m_ActiveArg2;
		/// <summary>
		/// Start and end bound a half-open window: with start 10:00 and end 10:30 on one day,
		/// IsOpen is true at 10:00 and false from 10:30.
		/// </summary>
		private DateTime m_StartTime;
		private DateTime m_EndTime;
		private bool m_InPanel;
		private int m_ReChargeCount;
		#endregion

		#region property
		public ActiveType Type
		{
			get
			{
				return m_Type;
			}
		}

		public string ActiveName
		{
			get
			{
				return m_ActiveName;
			}
		}

		public string ActiveIcon
		{
			get
			{
				return m_ActiveIcon;
			}
		}

		public string ActiveImage
		{
			get
			{
				return m_ActiveImage;
			}
		}

		public int ActiveArg1
		{
			get
			{
				return m_ActiveArg1;
			}
		}

		public string ActiveArg2
		{
			get
			{
				return m_ActiveArg2;
			}
		}

		public DateTime StartTime
		{
			get
			{
				return m_StartTime;
			}
		}

		public bool InPanel
		{
			get
			{
				return m_InPanel;
			}
		}
		#endregion

		/// <summary>
		/// Columns are read in a fixed order, id first and recharge count last, so the file's
		/// column order must match this one. The method returns true whenever it finishes, because
		/// a bad time throws instead.
		/// </summary>
		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_Type = ( ActiveType )cu.GetInt;
			m_ActiveName = cu.GetString;
			m_ActiveIcon = cu.GetString;
			m_ActiveImage = cu.GetString;
			m_ActiveArg1 = cu.GetInt;
			m_ActiveArg2 = cu.GetString;
			m_StartTime = ParseTime( cu.GetString );
			m_EndTime = ParseTime( cu.GetString );
			m_InPanel = cu.GetBool;
			m_ReChargeCount = cu.GetInt;
			return true;
		}

		public bool IsOpen
		{
			get
			{
				DateTime now = Singleton<TimeManager>.Instance.GetTimeNow( );
				return now >= m_StartTime && now < m_EndTime;
			}
		}

		/// <summary>
		/// Before the start time IsOpen and IsClose are both false, so not closed does not mean
		/// running.
		/// </summary>
		public bool IsClose
		{
			get
			{
				return Singleton<TimeManager>.Instance.GetTimeNow( ) >= m_EndTime;
			}
		}

		/// <summary>
		/// The bonus the recharge event gives once ActiveArg1 coins were bought.
		/// </summary>
		public int GetReChargeCountCount( )
		{
			return m_ReChargeCount;
		}

		static DateTime ParseTime( string text )
		{
			// The invariant culture makes the pattern read the same on any device locale; text of
			// another shape throws FormatException out of ParseCSV.
			return DateTime.ParseExact( text, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture );
		}
	}
}
