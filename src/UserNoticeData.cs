/*
 * Holds one notice together with its JSON form. The first constructor takes an argument and a type
 * and sets the expiry seven days after the TimeManager's current time. It leaves the id at 0 until
 * the notice box sets it. The JSON constructor restores every field from the short keys that
 * ToJson writes back. InvalidTime compares the stored expiry with the current time on each read.
 */
using System;
using SimpleJson;
using Garvibex.UI;

namespace Garvibex
{
	/// <summary>
	/// One message in the notice box: its type and argument, who sent it, whether it was read,
	/// and until when it stays valid.
	/// </summary>
	public class UserNoticeData
	{
		/// <summary>
		/// The number of days a new notice stays valid after it is created.
		/// </summary>
		const int ValidDays = 7;

		private int m_NoticeId;
		private NoticeType m_NoticeType;
		private int m_NoticeArg;
		/// <summary>
		/// Starts empty rather than null, so a fresh notice still writes a string under "from".
		/// </summary>
		private string m_FromUDID = string.Empty;
		private int m_FromIconIndex;
		private int m_FromProgress;
		private bool m_IsRead;
		private DateTime m_InvalidDate;

		public UserNoticeData(int noticeArg, NoticeType type)
		{
			m_NoticeArg = noticeArg;
			m_NoticeType = type;
			// For example, a notice made at noon on day one runs out at noon on day eight.
			m_InvalidDate = TimeManager.Instance.GetTimeNow().AddDays(ValidDays);
		}

		public UserNoticeData(JsonObject json)
		{
			m_NoticeId = UserDataJson.GetInt(json, "id");
			m_NoticeType = (NoticeType)UserDataJson.GetInt(json, "type");
			m_NoticeArg = UserDataJson.GetInt(json, "arg");
			m_FromUDID = UserDataJson.GetString(json, "from");
			m_FromIconIndex = UserDataJson.GetInt(json, "icon");
			m_FromProgress = UserDataJson.GetInt(json, "progress");
			m_IsRead = UserDataJson.GetBool(json, "read");
			m_InvalidDate = UserDataJson.GetTime(json, "invalid");
		}

		public JsonObject ToJson()
		{
			JsonObject json = new JsonObject();
			json["id"] = m_NoticeId;
			json["type"] = (int)m_NoticeType;
			json["arg"] = m_NoticeArg;
			json["from"] = m_FromUDID;
			json["icon"] = m_FromIconIndex;
			json["progress"] = m_FromProgress;
			json["read"] = m_IsRead;
			// The expiry is stored as DateTime ticks and read back from the same key with GetTime.
			json["invalid"] = m_InvalidDate.Ticks;
			return json;
		}

		public int NoticeId
		{
			get { return m_NoticeId; }
			set { m_NoticeId = value; }
		}

		public NoticeType NoticeType
		{
			get { return m_NoticeType; }
		}

		public int NoticeArg
		{
			get { return m_NoticeArg; }
		}

		public string FromUDID
		{
			get { return m_FromUDID; }
			set { m_FromUDID = value; }
		}

		public int FromIconIndex
		{
			get { return m_FromIconIndex; }
			set { m_FromIconIndex = value; }
		}

		public int FromProgress
		{
			get { return m_FromProgress; }
		}

		public bool IsRead
		{
			get { return m_IsRead; }
			set { m_IsRead = value; }
		}

		/// <summary>
		/// The time left before the message runs out; zero or less once it has.
		/// </summary>
		public TimeSpan InvalidTime
		{
			// This is worked out again on every read, so it shrinks as time passes and turns
			// negative once the notice has run out.
			get { return m_InvalidDate - TimeManager.Instance.GetTimeNow(); }
		}
	}
}
