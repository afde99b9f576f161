using System.Collections.Generic;
using SimpleJson;
using Garvibex.UI;

namespace Garvibex
{
	/// <summary>
	/// The player's way through the levels: the last level passed and its number, stars and
	/// scores per level, fails on the next level, the unlock gate being tried with the friends who
	/// helped, and the new wanted-enemy and week-battle marks.
	/// </summary>
	public class UserLevelData : IUserData
	{
		#region member
		private int m_CurrentLevel;
		private int m_CurrentLevelIndex;
		private int m_FailCount;
		private Dictionary<int, int> m_Stars = new Dictionary<int, int>();
		private Dictionary<int, int> m_Scores = new Dictionary<int, int>();
		private int m_TryUnLockLevel;
		private List<int> m_UnLockedLevels = new List<int>();
		private Dictionary<int, List<int>> m_UnLockFriends = new Dictionary<int, List<int>>();
		private bool m_HadNewWantedEnemy;
		private bool m_HadNewWeekBattle;
		#endregion

		#region property
		/// <summary>
		/// The id of the last level passed; 0 before the first.
		/// </summary>
		public int CurrentLevel
		{
			get { return m_CurrentLevel; }
		}

		/// <summary>
		/// The number of the last level passed; 0 before the first.
		/// </summary>
		public int CurrentLevelIndex
		{
			get { return m_CurrentLevelIndex; }
		}

		public int Progress
		{
			get { return m_CurrentLevelIndex; }
		}

		/// <summary>
		/// The unlock gate the player stands at.
		/// </summary>
		public int TryUnLockLevel
		{
			get { return m_TryUnLockLevel; }
		}

		public int UnLockLevelId
		{
			get { return m_TryUnLockLevel; }
		}

		public bool HadNewWantedEnemy
		{
			get { return m_HadNewWantedEnemy; }
		}

		public bool HadNewWeekBattle
		{
			get { return m_HadNewWeekBattle; }
			set { m_HadNewWeekBattle = value; }
		}
		#endregion

		#region level
		public bool IsCurrentMaxLevel()
		{
			return m_CurrentLevel != 0 && LevelDataManager.Instance.GetData(m_CurrentLevel + 1) == null;
		}

		/// <summary>
		/// A boss index is passed as a whole: a win on any of its ids passes each of them.
		/// </summary>
		public bool IsLevelPass(int levelId)
		{
			LevelData data = LevelDataManager.Instance.GetData(levelId);
			if (data != null && data.LevelType == LevelType.High)
			{
				return LevelDataManager.Instance.GetLevelIdsByIndex(data.LevelIndex).Exists(m_Stars.ContainsKey);
			}
			return m_Stars.ContainsKey(levelId);
		}

		public int GetLevelStar(int levelId)
		{
			int star;
			return m_Stars.TryGetValue(levelId, out star) ? star : 0;
		}

		public int GetScoreByLevelid(int levelId)
		{
			int score;
			return m_Scores.TryGetValue(levelId, out score) ? score : 0;
		}

		public int GetALLStarCount()
		{
			int count = 0;
			foreach (var pair in m_Stars)
			{
				count += pair.Value;
			}
			return count;
		}

		public int GetLevelSceneStarCount(LevelScene scene)
		{
			int count = 0;
			foreach (var pair in m_Stars)
			{
				LevelData data = LevelDataManager.Instance.GetData(pair.Key);
				if (data != null && data.LevelScene == scene)
				{
					count += pair.Value;
				}
			}
			return count;
		}

		/// <summary>
		/// Records a won level: its best stars and score are kept, and a normal or boss level beyond
		/// the furthest passed one becomes the current level.
		/// </summary>
		public void PassLevel(int levelId, int star, int score)
		{
			if (GetLevelStar(levelId) < star)
			{
				m_Stars[levelId] = star;
			}
			if (GetScoreByLevelid(levelId) < score)
			{
				m_Scores[levelId] = score;
			}
			LevelData data = LevelDataManager.Instance.GetData(levelId);
			if (data != null && (data.LevelType == LevelType.Normal || data.LevelType == LevelType.High) && levelId > m_CurrentLevel)
			{
				// A boss index is passed as a whole: its last id is the current level, so the next
				// level (CurrentLevel + 1) is the index after it.
				List<int> ids = LevelDataManager.Instance.GetLevelIdsByIndex(data.LevelIndex);
				m_CurrentLevel = ids[ids.Count - 1];
				m_CurrentLevelIndex = GameUtility.GetLevelByLevelId(levelId);
				TryUnLockNextLevel();
			}
			m_FailCount = 0;
			UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
		}

		/// <summary>
		/// A gate of the unlock table at the next level index, not yet opened, is the one tried.
		/// </summary>
		private void TryUnLockNextLevel()
		{
			foreach (int next in LevelDataManager.Instance.GetLevelIdsByIndex(m_CurrentLevelIndex + 1))
			{
				if (UnLockLevelDataManager.Instance.GetData(next) != null && !m_UnLockedLevels.Contains(next))
				{
					m_TryUnLockLevel = next;
				}
			}
		}

		public void IncreaseFailCount()
		{
			m_FailCount++;
		}

		/// <summary>
		/// Puts the player's progress at the given level number, as a friend's reset message
		/// offers.
		/// </summary>
		public void ResetLevel(int progress)
		{
			List<int> levelIds = LevelDataManager.Instance.GetLevelIdsByIndex(progress);
			if (levelIds != null && levelIds.Count > 0)
			{
				m_CurrentLevel = levelIds[levelIds.Count - 1];
				m_CurrentLevelIndex = progress;
				TryUnLockNextLevel();
				m_FailCount = 0;
				UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
			}
		}

		/// <summary>
		/// Passes every normal level with three stars (debug).
		/// </summary>
		public void PassAllLevel()
		{
			List<LevelData> all = LevelDataManager.Instance.GetAllData();
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i].LevelType != LevelType.Normal)
				{
					continue;
				}
				m_Stars[all[i].Id] = 3;
				if (all[i].Id > m_CurrentLevel)
				{
					m_CurrentLevel = all[i].Id;
				}
			}
			m_CurrentLevelIndex = m_CurrentLevel == 0 ? 0 : GameUtility.GetLevelByLevelId(m_CurrentLevel);
			UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
		}
		#endregion

		#region unlock
		public List<int> GetUnLockFriend(int unlockId)
		{
			List<int> icons;
			return m_UnLockFriends.TryGetValue(unlockId, out icons) ? icons : new List<int>();
		}

		public void AddUnLockFriend(int iconIndex, int unlockId)
		{
			if (!m_UnLockFriends.ContainsKey(unlockId))
			{
				m_UnLockFriends[unlockId] = new List<int>();
			}
			m_UnLockFriends[unlockId].Add(iconIndex);
		}

		public bool IsUnLockLevel(int levelId)
		{
			return m_UnLockedLevels.Contains(levelId);
		}

		/// <summary>
		/// Opens the gate being tried; the map takes the new state through RefreshCurrentLevel.
		/// </summary>
		public void UnLockLevel()
		{
			if (!m_UnLockedLevels.Contains(m_TryUnLockLevel))
			{
				m_UnLockedLevels.Add(m_TryUnLockLevel);
			}
			UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
			RefreshCurrentLevelArg arg = new RefreshCurrentLevelArg();
			arg.Levelid = m_TryUnLockLevel;
			EventSystem.Instance.FireRefreshCurrentLevelEvent(this, arg);
		}

		public void ShowUnLockWantedEnemy()
		{
			m_HadNewWantedEnemy = false;
			UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
		}
		#endregion

		#region IUserData
		public void ReadFromFile(JsonObject json)
		{
			m_CurrentLevel = UserDataJson.GetInt(json, "CurrentLevel");
			m_CurrentLevelIndex = UserDataJson.GetInt(json, "CurrentLevelIndex");
			m_FailCount = UserDataJson.GetInt(json, "FailCount");
			m_Stars = UserDataJson.GetIntMap(json, "Stars");
			m_Scores = UserDataJson.GetIntMap(json, "Scores");
			m_TryUnLockLevel = UserDataJson.GetInt(json, "TryUnLockLevel");
			m_UnLockedLevels = UserDataJson.GetIntList(json, "UnLockedLevels");
			m_UnLockFriends.Clear();
			JsonObject friends = UserDataJson.GetObject(json, "UnLockFriends");
			foreach (var pair in friends)
			{
				m_UnLockFriends[int.Parse(pair.Key)] = UserDataJson.GetIntList(friends, pair.Key);
			}
			m_HadNewWantedEnemy = UserDataJson.GetBool(json, "HadNewWantedEnemy");
			m_HadNewWeekBattle = UserDataJson.GetBool(json, "HadNewWeekBattle");
		}

		public void WriteToFile(JsonObject json)
		{
			json["CurrentLevel"] = m_CurrentLevel;
			json["CurrentLevelIndex"] = m_CurrentLevelIndex;
			json["FailCount"] = m_FailCount;
			json["Stars"] = UserDataJson.ToObject(m_Stars);
			json["Scores"] = UserDataJson.ToObject(m_Scores);
			json["TryUnLockLevel"] = m_TryUnLockLevel;
			json["UnLockedLevels"] = UserDataJson.ToArray(m_UnLockedLevels);
			JsonObject friends = new JsonObject();
			foreach (var pair in m_UnLockFriends)
			{
				friends[pair.Key.ToString()] = UserDataJson.ToArray(pair.Value);
			}
			json["UnLockFriends"] = friends;
			json["HadNewWantedEnemy"] = m_HadNewWantedEnemy;
			json["HadNewWeekBattle"] = m_HadNewWeekBattle;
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
