/*
 * Keeps the player's notice list and a running id counter, saved and loaded through a JSON object
 * holding LastNoticeId and a Notices array of per-notice objects. AddNotice gives each new notice
 * the next id and writes the notice box at once; the Had... checks decide whether a notice still
 * counts as new.
 */
using System.Collections.Generic;
using SimpleJson;
using Garvibex.UI;

namespace Garvibex
{
	/// <summary>
	/// The player's messages: system and bonus messages stay until they run out and are marked
	/// read; friend messages are deleted once handled.
	/// </summary>
	public class UserNoticeBoxData : IUserData
	{
		#region member
		private List<UserNoticeData> m_Notices = new List<UserNoticeData>();
		private int m_LastNoticeId;
		#endregion

		public void AddNotice(UserNoticeData data)
		{
			// Ids start at 1 and do not repeat because the counter is saved and restored, not
			// taken from the list: after ids 1 to 3 with 2 deleted, the next is 4.
			data.NoticeId = ++m_LastNoticeId;
			m_Notices.Add(data);
			UserDataManager.Instance.WriterToFile(UserDataType.NoticeBoxData);
		}

		public void DelMessage(int noticeId)
		{
			// Removes every notice with that id; an unknown id removes nothing.
			m_Notices.RemoveAll(n => n.NoticeId == noticeId);
		}

		public void ReadNotice(UserNoticeData data)
		{
			data.IsRead = true;
		}

		public List<UserNoticeData> GetDataByType(NoticeType type)
		{
			return m_Notices.FindAll(n => n.NoticeType == type);
		}

		public bool HadNewSystemNotice()
		{
			// A system or bonus notice counts as new only while unread and not yet expired.
			return m_Notices.Exists(n => IsSystem(n) && !n.IsRead && n.InvalidTime.TotalHours > 0);
		}

		public bool HadNewFriendNotice()
		{
			// Friend notices count whether read or not; any one with time left is enough.
			return m_Notices.Exists(n => !IsSystem(n) && n.InvalidTime.TotalHours > 0);
		}

		static bool IsSystem(UserNoticeData data)
		{
			return data.NoticeType == NoticeType.SystemNotice || data.NoticeType == NoticeType.BonusNotice;
		}

		#region IUserData
		public void ReadFromFile(JsonObject json)
		{
			m_LastNoticeId = UserDataJson.GetInt(json, "LastNoticeId");
			m_Notices.Clear();
			object list;
			// If Notices is missing or not an array, the list stays empty, as when ClearData
			// passes an empty object.
			if (json.TryGetValue("Notices", out list) && list is JsonArray)
			{
				foreach (object one in (JsonArray)list)
				{
					m_Notices.Add(new UserNoticeData((JsonObject)one));
				}
			}
		}

		public void WriteToFile(JsonObject json)
		{
			json["LastNoticeId"] = m_LastNoticeId;
			JsonArray list = new JsonArray();
			for (int i = 0; i < m_Notices.Count; i++)
			{
				list.Add(m_Notices[i].ToJson());
			}
			json["Notices"] = list;
		}

		public void ClearData()
		{
			ReadFromFile(new JsonObject());
		}

		public void SetDefaultValue()
		{
		}
		#endregion
	}
}
