/*
 * Keeps the player's account, social, progress and daily records in memory, and persists them as
 * one JSON object through UserDataJson. The daily counters hang on m_DailyTime. CheckTime, run by
 * their accessors, wipes them when TimeManager's date differs from the stored one. The week battle
 * keeps its own day and Monday-based week, which CheckWeekBattleReward advances before claims are
 * read. Rank and friend-score lists live only in memory: a getter sends a request through
 * NetworkManager while its list is null, and SetWantedRank or SetWeekBattleRank stores the reply.
 * Many changes ask UserDataManager to save the info data at once, and others leave saving to the
 * caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJson;
using PelviRio;
using PelviRio.UI;
using Garvibex.UI;
using Datas;
using Common;
using Datas;

namespace Garvibex
{
	/// <summary>
	/// Who the player is and what they did today: ids and social binding, name and portrait,
	/// friends and rankings, tutorials and panels seen, daily tasks, wanted, week-battle and
	/// high-level attempts, the world tree and the energy timer. Daily counts start again on a new
	/// day, the week battle's on a new week.
	/// </summary>
	public class UserInfoData : IUserData
	{
		#region member
		/// <summary>
		/// Empty until set; HadUDID and both rank requests depend on it being non-empty.
		/// </summary>
		private string m_UDID = string.Empty;
		private string m_Name = string.Empty;
		private int m_IconIndex;
		/// <summary>
		/// Together with m_SocialUDID marks a bound social account; None or an empty id counts as
		/// unbound.
		/// </summary>
		private SocialType m_Socialtype;
		private string m_SocialUDID = string.Empty;
		private string m_SocialHeadUrl = string.Empty;
		private LanguageType m_Language;
		private bool m_IsAudioOpen;
		private bool m_HadCDKEY;
		/// <summary>
		/// The stamp from TimeManager.GetTimeNowStamp, kept as text and set by SetDefaultValue.
		/// </summary>
		private string m_DeviceStartTime = string.Empty;
		private long m_OnEnergyReplyTime;
		private int m_OnEnergyLastReplySec;
		private bool m_HadFirCallOne;
		private bool m_HadFirCallTen;
		private bool m_HadGetPassLevel1Reward;
		/// <summary>
		/// Moment the last divination card was taken; only its date is compared.
		/// </summary>
		private DateTime m_DivCardTime;
		private List<int> m_Tutorials = new List<int>();
		private List<int> m_OpenedPanels = new List<int>();
		private List<string> m_Friends = new List<string>();
		private Dictionary<string, FriendInfo> m_FriendInfos = new Dictionary<string, FriendInfo>();
		/// <summary>
		/// Social id to a sprite built from downloaded image bytes; memory only, not written to
		/// file.
		/// </summary>
		private Dictionary<string, Sprite> m_SocialPortraits = new Dictionary<string, Sprite>();
		/// <summary>
		/// Level id to rank list; like the rank and score fields below, never written to file, and
		/// GetRank gives null for a level with no entry.
		/// </summary>
		private Dictionary<int, List<UserScore>> m_Ranks = new Dictionary<int, List<UserScore>>();
		/// <summary>
		/// Null means nothing received in this run; AskWantedRank sends a request only while it is
		/// null.
		/// </summary>
		private List<UserScore> m_WantedRank;
		private List<UserScore> m_WeekBattleRank;
		private Dictionary<int, List<FriendScore>> m_FriendsScore = new Dictionary<int, List<FriendScore>>();
		private List<FriendScore> m_FriendsWantedScore;
		private List<FriendScore> m_FriendsWeekBattleScore;

		//daily, reset by CheckTime
		private DateTime m_DailyTime;
		/// <summary>
		/// Daily task type as int, mapped to the times it was done today.
		/// </summary>
		private Dictionary<int, int> m_DailyTaskCount = new Dictionary<int, int>();
		private List<int> m_DailyTaskReward = new List<int>();
		private int m_WantedStartTime;
		private int m_WantedBuyTime;
		private int m_WeekBattleStartTime;
		private int m_WeekBattleBuyTime;
		/// <summary>
		/// Keyed by pool; StartHighLevel raises the start count and AddHighLevelBuyTime lowers it.
		/// </summary>
		private Dictionary<int, int> m_HighLevelStartTime = new Dictionary<int, int>();
		private Dictionary<int, int> m_HighLevelBuyTime = new Dictionary<int, int>();
		/// <summary>
		/// Item id to count; CheckTime leaves it untouched, and UseTempItem lowers it.
		/// </summary>
		private Dictionary<int, int> m_TempItems = new Dictionary<int, int>();
		private int m_SharedRewardGetCount;
		private int m_MingFruitPlantTime;
		/// <summary>
		/// Back to 0 on a new day through CheckTime.
		/// </summary>
		private int m_SlotType;

		private int m_WantedScore;
		/// <summary>
		/// ReadFromFile gives -1 when the key is absent, not the 0 other ints get.
		/// </summary>
		private int m_WantedBeatIndex;

		//week battle, daily and weekly parts
		private int m_WeekBattleId;
		private int m_WeekBattleRankId;
		private int m_WeekBattleDayScore;
		private int m_WeekBattleWeekScore;
		/// <summary>
		/// The date the daily week-battle score and daily claims belong to.
		/// </summary>
		private DateTime m_WeekBattleDayTime;
		/// <summary>
		/// Monday 00:00 of the week the weekly score belongs to; compared by exact value in
		/// CheckWeekBattleReward.
		/// </summary>
		private DateTime m_WeekBattleWeekStart;
		/// <summary>
		/// Tier indexes claimed today, and in the list below, this week.
		/// </summary>
		private List<int> m_WeekBattleDailyGot = new List<int>();
		private List<int> m_WeekBattleWeeklyGot = new List<int>();

		//world tree: plant index to item id, plant time and whether it has grown
		private Dictionary<int, int> m_PlantItems = new Dictionary<int, int>();
		/// <summary>
		/// Plant index to planting time in ticks; it must hold every key of m_PlantItems, because
		/// GetWorldTreePlants and IsAnyFruitCanGet index it directly.
		/// </summary>
		private Dictionary<int, long> m_PlantTimes = new Dictionary<int, long>();
		/// <summary>
		/// Indexes marked grown by SetFruitGrowEnd; an index is cleared when planted again or
		/// removed.
		/// </summary>
		private List<int> m_PlantGrown = new List<int>();
		#endregion

		#region account
		public string UDID
		{
			get { return m_UDID; }
			set { m_UDID = value; }
		}

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public int IconIndex
		{
			get { return m_IconIndex; }
		}

		public SocialType Socialtype
		{
			get { return m_Socialtype; }
			set { m_Socialtype = value; }
		}

		public string SocialUDID
		{
			get { return m_SocialUDID; }
			set { m_SocialUDID = value; }
		}

		public string SocialHeadUrl
		{
			set { m_SocialHeadUrl = value; }
		}

		public LanguageType Language
		{
			get { return m_Language; }
			set { m_Language = value; }
		}

		public bool IsAudioOpen
		{
			get { return m_IsAudioOpen; }
			set { m_IsAudioOpen = value; }
		}

		public long OnEnergyReplyTime
		{
			get { return m_OnEnergyReplyTime; }
			set { m_OnEnergyReplyTime = value; }
		}

		public int OnEnergyLastReplySec
		{
			get { return m_OnEnergyLastReplySec; }
			set { m_OnEnergyLastReplySec = value; }
		}

		public bool HadUDID()
		{
			return !string.IsNullOrEmpty(m_UDID);
		}

		public bool HadSocialUDID()
		{
			return m_Socialtype != SocialType.None && !string.IsNullOrEmpty(m_SocialUDID);
		}

		public string GetSocialUserID()
		{
			return m_SocialUDID;
		}

		/// <summary>
		/// A player bound to no social account who has not started yet: the server's data is
		/// simply taken.
		/// </summary>
		public bool IsNewAccountToSocialUDID()
		{
			// Both conditions must hold: unbound, and the StartGame tutorial not completed.
			return !HadSocialUDID() && IsFirstInGame();
		}

		/// <summary>
		/// A player with progress binding a social account for the first time: local and server
		/// progress must be compared.
		/// </summary>
		public bool IsNeedSyncDataToSocialUDID()
		{
			// True for every unbound player, including the new ones that IsNewAccountToSocialUDID
			// also matches.
			return !HadSocialUDID();
		}

		public bool IsChangeSocialUDID(SocialType type, string socialUDID)
		{
			// False while unbound, so a first binding is not a change; a different type or id on a
			// bound account is.
			return HadSocialUDID() && (type != m_Socialtype || socialUDID != m_SocialUDID);
		}

		public bool IsFirstInGame()
		{
			// Stays true until CompleteTutorial records the StartGame id.
			return !IsTutorialComplete(TutorialType.StartGame);
		}

		public string GetDeviceStartTime()
		{
			return m_DeviceStartTime;
		}

		public void GetCDKEY()
		{
			m_HadCDKEY = true;
			UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
		}
		#endregion

		#region tutorial and panels
		public bool IsTutorialComplete(int id)
		{
			return m_Tutorials.Contains(id);
		}

		public bool IsTutorialComplete(TutorialType type)
		{
			return IsTutorialComplete((int)type);
		}

		public void CompleteTutorial(int id)
		{
			// Saves only when the id is new, so a repeated call writes nothing.
			if (!m_Tutorials.Contains(id))
			{
				m_Tutorials.Add(id);
				UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
			}
		}

		public bool IsPanelFirstOpen(NewMaskType type)
		{
			// True until FirstOpenPanel records the panel type.
			return !m_OpenedPanels.Contains((int)type);
		}

		public void FirstOpenPanel(NewMaskType type)
		{
			if (!m_OpenedPanels.Contains((int)type))
			{
				m_OpenedPanels.Add((int)type);
				UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
			}
		}

		public bool HadFirCallOne
		{
			get { return m_HadFirCallOne; }
			set { m_HadFirCallOne = value; }
		}

		public bool HadFirCallTen
		{
			get { return m_HadFirCallTen; }
			set { m_HadFirCallTen = value; }
		}

		public bool HadGetPassLevel1Reward
		{
			get { return m_HadGetPassLevel1Reward; }
		}

		public bool HadGetSevenDayRewardToady
		{
			// Reads the currency data's last non-daily sign date, so any non-daily sign claim
			// today makes it true.
			get { return UserDataManager.Instance.UserCurrencyData.IsSignToday(); }
		}

		public bool IsHadDivCard()
		{
			return IsToday(m_DivCardTime);
		}

		public void SetDivCardTime()
		{
			// Not saved here; the caller writes the info data.
			m_DivCardTime = TimeManager.Instance.GetTimeNow();
		}

		public int GetSlotType()
		{
			// CheckTime runs first, so a slot type set on an earlier day reads as 0.
			CheckTime();
			return m_SlotType;
		}

		public void SetSlotType(int type)
		{
			CheckTime();
			m_SlotType = type;
			UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
		}
		#endregion

		#region friends and rank
		public bool IsFriend(string udid)
		{
			return m_Friends.Contains(udid);
		}

		public void AddFriend(string udid)
		{
			// Null, empty and duplicate ids are ignored, and nothing is saved for them.
			if (!string.IsNullOrEmpty(udid) && !m_Friends.Contains(udid))
			{
				m_Friends.Add(udid);
				UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
			}
		}

		public void AddFriend(UserNoticeData data)
		{
			// The icon is stored before the id is added and overwrites any info already kept; it
			// reaches the file only when AddFriend adds a new id and saves.
			FriendInfo info = new FriendInfo();
			info.IconIndex = data.FromIconIndex;
			m_FriendInfos[data.FromUDID] = info;
			AddFriend(data.FromUDID);
		}

		public List<string> GetFriendsUDID()
		{
			// Returns the stored list itself, so a caller's change alters the friends kept here.
			return m_Friends;
		}

		public FriendInfo GetFriendInfoByUDID(string udid)
		{
			FriendInfo info;
			return m_FriendInfos.TryGetValue(udid, out info) ? info : null;
		}

		/// <summary>
		/// The scores received for the level; null until they arrive.
		/// </summary>
		public List<FriendScore> GetFriendsScore(int levelId)
		{
			List<FriendScore> list;
			// Returns a copy, so the caller's changes do not reach the stored scores.
			return m_FriendsScore.TryGetValue(levelId, out list) ? new List<FriendScore>(list) : null;
		}

		public List<FriendScore> GetFriendsWantedScore()
		{
			// May send a request as a side effect; while nothing is received it returns null, and
			// a later call gets the list once SetWantedRank has run.
			AskWantedRank();
			return m_FriendsWantedScore == null ? null : new List<FriendScore>(m_FriendsWantedScore);
		}

		public List<FriendScore> GetFriendsWeekBattleScore()
		{
			AskWeekBattleRank();
			return m_FriendsWeekBattleScore == null ? null : new List<FriendScore>(m_FriendsWeekBattleScore);
		}

		public List<UserScore> GetRank(int levelId)
		{
			List<UserScore> list;
			return m_Ranks.TryGetValue(levelId, out list) ? new List<UserScore>(list) : null;
		}

		public List<UserScore> GetWantedRank()
		{
			AskWantedRank();
			return m_WantedRank == null ? null : new List<UserScore>(m_WantedRank);
		}

		public List<UserScore> GetWeekBattleRank()
		{
			AskWeekBattleRank();
			return m_WeekBattleRank == null ? null : new List<UserScore>(m_WeekBattleRank);
		}

		/// <summary>
		/// A rank not received yet is asked for with the score the player holds, as the end panel
		/// sends it; the reply sets the rank and refreshes the rank panel.
		/// </summary>
		void AskWantedRank()
		{
			// Without a UDID nothing is sent, and the getter keeps returning null.
			if (m_WantedRank == null && HadUDID())
			{
				UpdateWantedScoreCmd cmd = new UpdateWantedScoreCmd();
				cmd.UDID = m_UDID;
				cmd.Score = m_WantedScore.ToString();
				NetworkManager.Instance.Send(cmd);
			}
		}

		void AskWeekBattleRank()
		{
			if (m_WeekBattleRank == null && HadUDID())
			{
				UpdateWeekBattleScoreCmd cmd = new UpdateWeekBattleScoreCmd();
				cmd.UDID = m_UDID;
				// The week score and rank board id go as text; the board id is 0 until
				// CheckWeekBattleReward or ReadFromFile sets it.
				cmd.Score = m_WeekBattleWeekScore.ToString();
				cmd.WeekBattleRankId = m_WeekBattleRankId.ToString();
				NetworkManager.Instance.Send(cmd);
			}
		}

		public void SetWantedRank(List<UserScore> rank)
		{
			// Any list, even an empty one, stops further requests from AskWantedRank; the friend
			// scores are derived from the same list.
			m_WantedRank = rank;
			m_FriendsWantedScore = FriendsIn(rank);
		}

		public void SetWeekBattleRank(List<UserScore> rank)
		{
			m_WeekBattleRank = rank;
			m_FriendsWeekBattleScore = FriendsIn(rank);
		}

		/// <summary>
		/// The friends' scores among a rank from the server, with the name and portrait it gives.
		/// </summary>
		List<FriendScore> FriendsIn(List<UserScore> rank)
		{
			List<FriendScore> list = new List<FriendScore>();
			// Also refreshes each friend's stored name and icon, creating the info entry if none
			// exists; those changes are not saved here.
			foreach (UserScore one in rank)
			{
				if (IsFriend(one.UDID))
				{
					FriendInfo info = GetFriendInfoByUDID(one.UDID) ?? new FriendInfo();
					info.Name = one.Name;
					info.IconIndex = one.IconIndex;
					m_FriendInfos[one.UDID] = info;
					FriendScore score = new FriendScore();
					score.UDID = one.UDID;
					score.Score = one.Score;
					list.Add(score);
				}
			}
			return list;
		}

		/// <summary>
		/// Makes a portrait of the downloaded picture for the social id; the player's own shows in
		/// place of the chosen icon.
		/// </summary>
		public void SetFriendSocialPortrait(string socialId, byte[] img)
		{
			// LoadImage replaces the 2x2 size with the picture's own; when the bytes are not a
			// picture it returns false and no sprite is kept.
			Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
			if (texture.LoadImage(img))
			{
				// Pivot at the centre, 100 pixels per unit; a later picture for the same id
				// replaces the sprite.
				m_SocialPortraits[socialId] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
			}
		}

		public Sprite GetMyPortrait()
		{
			Sprite portrait;
			// Looks up the player's own social id; with no sprite for it, the chosen icon index
			// gives the portrait.
			if (m_SocialPortraits.TryGetValue(GetSocialUserID(), out portrait))
			{
				return portrait;
			}
			return SpriteUtility.GetPortrait(m_IconIndex);
		}

		public Sprite GetUserPortrait(string udid, int iconIndex)
		{
			// The player's own id goes to GetMyPortrait, and the iconIndex passed in is not used.
			if (udid == m_UDID)
			{
				return GetMyPortrait();
			}
			FriendInfo info = GetFriendInfoByUDID(udid);
			// A friend's social picture comes from its FriendInfo, a store apart from
			// m_SocialPortraits.
			if (info != null && info.SocialPortrait != null)
			{
				return info.SocialPortrait;
			}
			return SpriteUtility.GetPortrait(iconIndex);
		}

		/// <summary>
		/// The coin the next share pays: the config's reward for that share of the day, none once
		/// they are all given.
		/// </summary>
		public int CanGetSharedReward()
		{
			CheckTime();
			List<int> reward = GameConfigDataManager.Instance.SharedReward;
			// With config rewards [10, 20, 50] and one share today, the next share pays 20; after
			// three shares it pays 0.
			return m_SharedRewardGetCount < reward.Count ? reward[m_SharedRewardGetCount] : 0;
		}

		public int SharedRewardGetCount
		{
			get { return m_SharedRewardGetCount; }
			set { m_SharedRewardGetCount = value; }
		}
		#endregion

		#region daily
		/// <summary>
		/// Starts the daily counts again once the day has changed since they were last kept.
		/// </summary>
		public void CheckTime()
		{
			// Zero ticks on a first run is an earlier date, so the first call clears everything
			// and stamps today.
			if (IsToday(m_DailyTime))
			{
				return;
			}
			// Nothing is saved here; the cleared counts reach the file with the next save of the
			// info data.
			m_DailyTime = TimeManager.Instance.GetTimeNow();
			m_DailyTaskCount.Clear();
			m_DailyTaskReward.Clear();
			m_WantedStartTime = 0;
			m_WantedBuyTime = 0;
			m_WeekBattleStartTime = 0;
			m_WeekBattleBuyTime = 0;
			m_HighLevelStartTime.Clear();
			m_HighLevelBuyTime.Clear();
			m_SharedRewardGetCount = 0;
			m_MingFruitPlantTime = 0;
			m_SlotType = 0;
		}

		public void AddDailyTaskCount(DailyTaskType type, bool save = true)
		{
			CheckTime();
			// CheckTime runs first, so yesterday's count is dropped before one is added; with save
			// false the new count stays in memory until a later save.
			m_DailyTaskCount[(int)type] = GetDailyTaskCount(type) + 1;
			if (save)
			{
				UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
			}
		}

		public int GetDailyTaskCount(DailyTaskType type)
		{
			CheckTime();
			int count;
			return m_DailyTaskCount.TryGetValue((int)type, out count) ? count : 0;
		}

		public bool IsDailyTaskRewardComplete(int taskId)
		{
			CheckTime();
			return m_DailyTaskReward.Contains(taskId);
		}

		public void GetDailyTaskReward(int taskId)
		{
			CheckTime();
			if (!m_DailyTaskReward.Contains(taskId))
			{
				m_DailyTaskReward.Add(taskId);
				UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
			}
		}

		/// <summary>
		/// True when some task has reached its count and its reward is not taken; the
		/// complete-daily-tasks task counts the tasks done before it, as the task panel does.
		/// </summary>
		public bool IsAnyDailyTaskComplete()
		{
			List<DailyTaskData> dataList = DailyTaskDataManager.Instance.GetAllData();
			int completeCount = 0;
			for (int i = 0; i < dataList.Count; i++)
			{
				bool rewarded = IsDailyTaskRewardComplete(dataList[i].Id);
				// The complete-daily-tasks task counts the tasks before it in GetAllData's order,
				// so its place in that list changes its count.
				int count = dataList[i].TaskType == DailyTaskType.CompleteDailyTask ? completeCount : GetDailyTaskCount(dataList[i].TaskType);
				if (count >= dataList[i].NeedCount || rewarded)
				{
					// A rewarded task counts as done even when its count is below the need: with
					// task A rewarded and task B at 0 of 2 ahead of a complete-daily-tasks task
					// needing 1, that task sees 1 and returns true if its own reward is not taken.
					completeCount++;
				}
				if (count >= dataList[i].NeedCount && !rewarded)
				{
					return true;
				}
			}
			return false;
		}

		public int GetTempItemCount(int itemId)
		{
			int count;
			// Not reset daily; an absent id reads as 0.
			return m_TempItems.TryGetValue(itemId, out count) ? count : 0;
		}

		public void UseTempItem(int itemId)
		{
			int count = GetTempItemCount(itemId);
			// At zero nothing changes or saves, so this method does not take the count below zero.
			if (count > 0)
			{
				m_TempItems[itemId] = count - 1;
				UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
			}
		}

		public int GetHighLevelStartTime(int pool)
		{
			CheckTime();
			int count;
			return m_HighLevelStartTime.TryGetValue(pool, out count) ? count : 0;
		}

		public int GetHighLevelBuyTime(int pool)
		{
			CheckTime();
			int count;
			return m_HighLevelBuyTime.TryGetValue(pool, out count) ? count : 0;
		}

		public void AddHighLevelBuyTime(int pool)
		{
			// Both getters run CheckTime first; with 3 started and one buy, buys become 1 and
			// starts 2. Not saved here.
			m_HighLevelBuyTime[pool] = GetHighLevelBuyTime(pool) + 1;
			m_HighLevelStartTime[pool] = GetHighLevelStartTime(pool) - 1;
		}

		public void StartHighLevel(int pool)
		{
			// Saves at once, after CheckTime has run through the getter.
			m_HighLevelStartTime[pool] = GetHighLevelStartTime(pool) + 1;
			UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
		}
		#endregion

		#region wanted
		public int WantedScore
		{
			// Not reset by CheckTime; AskWantedRank sends it as the player's score.
			get { return m_WantedScore; }
			set { m_WantedScore = value; }
		}

		public int WantedStartTime
		{
			// Getter and setter both run CheckTime, so a value set on a new day is not wiped by
			// the next read.
			get { CheckTime(); return m_WantedStartTime; }
			set { CheckTime(); m_WantedStartTime = value; }
		}

		public int WantedBuyTime
		{
			get { CheckTime(); return m_WantedBuyTime; }
			set { m_WantedBuyTime = value; }
		}

		/// <summary>
		/// The index of the last wanted enemy beaten; -1 when none is.
		/// </summary>
		public int WantedBeatIndex
		{
			get { return m_WantedBeatIndex; }
			set { m_WantedBeatIndex = value; }
		}
		#endregion

		#region week battle
		public int WeekBattleId
		{
			get { return m_WeekBattleId; }
			set { m_WeekBattleId = value; }
		}

		/// <summary>
		/// The week's rank board: the day the week starts, as yyyyMMdd.
		/// </summary>
		public int WeekBattleRankId
		{
			get { return m_WeekBattleRankId; }
		}

		public int WeekBattleWeekScore
		{
			get { return m_WeekBattleWeekScore; }
		}

		public int WeekBattleStartTime
		{
			get { CheckTime(); return m_WeekBattleStartTime; }
			set { CheckTime(); m_WeekBattleStartTime = value; }
		}

		public int WeekBattleBuyTime
		{
			get { CheckTime(); return m_WeekBattleBuyTime; }
			set { CheckTime(); m_WeekBattleBuyTime = value; }
		}

		/// <summary>
		/// Starts the daily score and claims again on a new day and the weekly ones, with the
		/// week's rank board, on a new week, so the claimable tiers read after it are current.
		/// </summary>
		public void CheckWeekBattleReward(List<int> dailyNeedNum, List<int> weeklyNeedNum)
		{
			// A new calendar date clears the day score and daily claims.
			if (!IsToday(m_WeekBattleDayTime))
			{
				m_WeekBattleDayTime = TimeManager.Instance.GetTimeNow();
				m_WeekBattleDayScore = 0;
				m_WeekBattleDailyGot.Clear();
			}
			DateTime weekStart = GetWeekStart();
			// Compared by exact value; zero ticks differ from any real Monday, so the first call
			// sets up the week.
			if (m_WeekBattleWeekStart != weekStart)
			{
				m_WeekBattleWeekStart = weekStart;
				// Month and day each take two decimal digits, so larger ids are later weeks.
				m_WeekBattleRankId = weekStart.Year * 10000 + weekStart.Month * 100 + weekStart.Day;
				m_WeekBattleWeekScore = 0;
				m_WeekBattleWeeklyGot.Clear();
			}
		}

		/// <summary>
		/// A week battle's score counts for today and for the week.
		/// </summary>
		public void AddWeekBattleScore(int score)
		{
			// Not saved here; CheckWeekBattleReward must run first on a new day or week, since it
			// zeroes these totals when it sees the change.
			m_WeekBattleDayScore += score;
			m_WeekBattleWeekScore += score;
		}

		public bool IsDailyRewardEnabled(int index, List<int> dailyNeedNum)
		{
			// A tier exists only with an index in range and a positive need; a need of 0 or less
			// turns it off.
			return index >= 0 && index < dailyNeedNum.Count && dailyNeedNum[index] > 0;
		}

		public bool IsWeeklyRewardEnabled(int index, List<int> weeklyNeedNum)
		{
			return index >= 0 && index < weeklyNeedNum.Count && weeklyNeedNum[index] > 0;
		}

		public bool CouldGetDailyReward(int index, List<int> dailyNeedNum)
		{
			// With daily needs [100, 300] and 250 points today, index 0 is claimable until
			// claimed, and index 1 is not yet.
			return IsDailyRewardEnabled(index, dailyNeedNum) && m_WeekBattleDayScore >= dailyNeedNum[index]
				&& !m_WeekBattleDailyGot.Contains(index);
		}

		public bool CouldGetWeeklyReward(int index, List<int> weeklyNeedNum)
		{
			return IsWeeklyRewardEnabled(index, weeklyNeedNum) && m_WeekBattleWeekScore >= weeklyNeedNum[index]
				&& !m_WeekBattleWeeklyGot.Contains(index);
		}

		public void GainWeekBattleDailyReward(int index)
		{
			// CouldGetDailyReward refuses an index once it is in this list; this adds the index as
			// given and saves.
			m_WeekBattleDailyGot.Add(index);
			UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
		}

		public void GainWeekBattleWeeklyReward(int index)
		{
			m_WeekBattleWeeklyGot.Add(index);
			UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
		}

		/// <summary>
		/// The time left until the week battle's week ends, Monday 00:00.
		/// </summary>
		public TimeSpan GetWeekBattleLeftDateTime()
		{
			// On a Wednesday at noon the result is 4 days 12 hours.
			return GetWeekStart().AddDays(7) - TimeManager.Instance.GetTimeNow();
		}

		static DateTime GetWeekStart()
		{
			DateTime today = TimeManager.Instance.GetTimeNow().Date;
			// DayOfWeek counts Sunday as 0, so (day + 6) % 7 gives the days since Monday: 0 on
			// Monday, 6 on Sunday.
			return today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
		}
		#endregion

		#region world tree
		public List<WorldTreePlantData> GetWorldTreePlants()
		{
			List<WorldTreePlantData> plants = new List<WorldTreePlantData>();
			foreach (var pair in m_PlantItems)
			{
				// The grown flag only tells whether SetFruitGrowEnd marked the index, not whether
				// the time has passed.
				plants.Add(new WorldTreePlantData(pair.Key, pair.Value, new DateTime(m_PlantTimes[pair.Key]), m_PlantGrown.Contains(pair.Key)));
			}
			return plants;
		}

		public void AddWorldTreePlant(int index, int itemId)
		{
			m_PlantItems[index] = itemId;
			// Planting again at an index restarts its clock and clears its grown mark.
			m_PlantTimes[index] = TimeManager.Instance.GetTimeNow().Ticks;
			m_PlantGrown.Remove(index);
			UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
		}

		public void RemoveWorldTreePlant(int index)
		{
			m_PlantItems.Remove(index);
			m_PlantTimes.Remove(index);
			m_PlantGrown.Remove(index);
			UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
		}

		/// <summary>
		/// Puts the levelled-up seed in the plant's place; it keeps growing from when it was
		/// planted.
		/// </summary>
		public void ReplaceWorldTreePlant(int index, int itemId)
		{
			if (m_PlantItems.ContainsKey(index))
			{
				// The time and grown mark are left, so growth continues; an index with no plant is
				// ignored.
				m_PlantItems[index] = itemId;
				UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
			}
		}

		public void SetFruitGrowEnd(int index)
		{
			// Ignored for an empty index or one already marked, so there is no extra save.
			if (m_PlantItems.ContainsKey(index) && !m_PlantGrown.Contains(index))
			{
				m_PlantGrown.Add(index);
				UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
			}
		}

		public bool IsAnyFruitCanGet()
		{
			DateTime now = TimeManager.Instance.GetTimeNow();
			foreach (var pair in m_PlantItems)
			{
				// A plant is ready when marked grown, or once its seed's GrowTime in minutes has
				// passed since planting: planted at 10:00 with 30 minutes, it is ready from 10:30.
				if (m_PlantGrown.Contains(pair.Key))
				{
					return true;
				}
				ItemData item = ItemDataManager.Instance.GetData(pair.Value);
				// An item that is not found, or has no seed data, never becomes ready by time.
				SeedData seed = item != null ? item.GetSeedData() : null;
				if (seed != null && new DateTime(m_PlantTimes[pair.Key]).AddMinutes(seed.GrowTime) <= now)
				{
					return true;
				}
			}
			return false;
		}

		public void AddMingFruitPlantTime()
		{
			CheckTime();
			m_MingFruitPlantTime++;
			UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
		}

		public bool IsMingFruitCanPlant()
		{
			CheckTime();
			// Plantings today are checked against the config's daily allowance: with an allowance
			// of 2, a third planting on the same day is refused.
			return m_MingFruitPlantTime < GameConfigDataManager.Instance.MingFruitCanGetTime;
		}
		#endregion

		static bool IsToday(DateTime time)
		{
			// Date-only comparison, the same as in the currency data.
			return time.Date == TimeManager.Instance.GetTimeNow().Date;
		}

		#region IUserData
		public void ReadFromFile(JsonObject json)
		{
			// Strings read as empty, and other missing keys as zero or false, except
			// WantedBeatIndex.
			m_UDID = UserDataJson.GetString(json, "UDID");
			m_Name = UserDataJson.GetString(json, "Name");
			m_IconIndex = UserDataJson.GetInt(json, "IconIndex");
			m_Socialtype = (SocialType)UserDataJson.GetInt(json, "Socialtype");
			m_SocialUDID = UserDataJson.GetString(json, "SocialUDID");
			m_SocialHeadUrl = UserDataJson.GetString(json, "SocialHeadUrl");
			m_Language = (LanguageType)UserDataJson.GetInt(json, "Language");
			m_IsAudioOpen = UserDataJson.GetBool(json, "IsAudioOpen");
			m_HadCDKEY = UserDataJson.GetBool(json, "HadCDKEY");
			m_DeviceStartTime = UserDataJson.GetString(json, "DeviceStartTime");
			m_OnEnergyReplyTime = UserDataJson.GetLong(json, "OnEnergyReplyTime");
			m_OnEnergyLastReplySec = UserDataJson.GetInt(json, "OnEnergyLastReplySec");
			m_HadFirCallOne = UserDataJson.GetBool(json, "HadFirCallOne");
			m_HadFirCallTen = UserDataJson.GetBool(json, "HadFirCallTen");
			m_HadGetPassLevel1Reward = UserDataJson.GetBool(json, "HadGetPassLevel1Reward");
			m_DivCardTime = UserDataJson.GetTime(json, "DivCardTime");
			m_Tutorials = UserDataJson.GetIntList(json, "Tutorials");
			m_OpenedPanels = UserDataJson.GetIntList(json, "OpenedPanels");
			m_Friends = UserDataJson.GetStringList(json, "Friends");
			m_FriendInfos.Clear();
			JsonObject infos = UserDataJson.GetObject(json, "FriendInfos");
			foreach (var pair in infos)
			{
				// Each entry must be an object, or the cast throws; only name and icon are read
				// back.
				JsonObject one = (JsonObject)pair.Value;
				FriendInfo info = new FriendInfo();
				info.Name = UserDataJson.GetString(one, "Name");
				info.IconIndex = UserDataJson.GetInt(one, "IconIndex");
				m_FriendInfos[pair.Key] = info;
			}
			m_DailyTime = UserDataJson.GetTime(json, "DailyTime");
			m_DailyTaskCount = UserDataJson.GetIntMap(json, "DailyTaskCount");
			m_DailyTaskReward = UserDataJson.GetIntList(json, "DailyTaskReward");
			m_WantedStartTime = UserDataJson.GetInt(json, "WantedStartTime");
			m_WantedBuyTime = UserDataJson.GetInt(json, "WantedBuyTime");
			m_WeekBattleStartTime = UserDataJson.GetInt(json, "WeekBattleStartTime");
			m_WeekBattleBuyTime = UserDataJson.GetInt(json, "WeekBattleBuyTime");
			m_HighLevelStartTime = UserDataJson.GetIntMap(json, "HighLevelStartTime");
			m_HighLevelBuyTime = UserDataJson.GetIntMap(json, "HighLevelBuyTime");
			m_TempItems = UserDataJson.GetIntMap(json, "TempItems");
			m_SharedRewardGetCount = UserDataJson.GetInt(json, "SharedRewardGetCount");
			m_MingFruitPlantTime = UserDataJson.GetInt(json, "MingFruitPlantTime");
			m_SlotType = UserDataJson.GetInt(json, "SlotType");
			m_WantedScore = UserDataJson.GetInt(json, "WantedScore");
			m_WantedBeatIndex = json.ContainsKey("WantedBeatIndex") ? UserDataJson.GetInt(json, "WantedBeatIndex") : -1;
			m_WeekBattleId = UserDataJson.GetInt(json, "WeekBattleId");
			m_WeekBattleRankId = UserDataJson.GetInt(json, "WeekBattleRankId");
			m_WeekBattleDayScore = UserDataJson.GetInt(json, "WeekBattleDayScore");
			m_WeekBattleWeekScore = UserDataJson.GetInt(json, "WeekBattleWeekScore");
			m_WeekBattleDayTime = UserDataJson.GetTime(json, "WeekBattleDayTime");
			m_WeekBattleWeekStart = UserDataJson.GetTime(json, "WeekBattleWeekStart");
			m_WeekBattleDailyGot = UserDataJson.GetIntList(json, "WeekBattleDailyGot");
			m_WeekBattleWeeklyGot = UserDataJson.GetIntList(json, "WeekBattleWeeklyGot");
			// Plant times are long ticks, so they get their own loop with Convert.ToInt64 rather
			// than GetIntMap, which converts to int.
			m_PlantItems = UserDataJson.GetIntMap(json, "PlantItems");
			m_PlantTimes.Clear();
			foreach (var pair in UserDataJson.GetObject(json, "PlantTimes"))
			{
				m_PlantTimes[int.Parse(pair.Key)] = Convert.ToInt64(pair.Value);
			}
			m_PlantGrown = UserDataJson.GetIntList(json, "PlantGrown");
		}

		public void WriteToFile(JsonObject json)
		{
			// Rank lists, friend scores and portraits are not written, so a reloaded game has none
			// until they are received again.
			json["UDID"] = m_UDID;
			json["Name"] = m_Name;
			json["IconIndex"] = m_IconIndex;
			json["Socialtype"] = (int)m_Socialtype;
			json["SocialUDID"] = m_SocialUDID;
			json["SocialHeadUrl"] = m_SocialHeadUrl;
			json["Language"] = (int)m_Language;
			json["IsAudioOpen"] = m_IsAudioOpen;
			json["HadCDKEY"] = m_HadCDKEY;
			json["DeviceStartTime"] = m_DeviceStartTime;
			json["OnEnergyReplyTime"] = m_OnEnergyReplyTime;
			json["OnEnergyLastReplySec"] = m_OnEnergyLastReplySec;
			json["HadFirCallOne"] = m_HadFirCallOne;
			json["HadFirCallTen"] = m_HadFirCallTen;
			json["HadGetPassLevel1Reward"] = m_HadGetPassLevel1Reward;
			// Times are written as DateTime ticks for GetTime to read back.
			json["DivCardTime"] = m_DivCardTime.Ticks;
			json["Tutorials"] = UserDataJson.ToArray(m_Tutorials);
			json["OpenedPanels"] = UserDataJson.ToArray(m_OpenedPanels);
			json["Friends"] = UserDataJson.ToArray(m_Friends);
			JsonObject infos = new JsonObject();
			foreach (var pair in m_FriendInfos)
			{
				JsonObject one = new JsonObject();
				one["Name"] = pair.Value.Name;
				one["IconIndex"] = pair.Value.IconIndex;
				infos[pair.Key] = one;
			}
			json["FriendInfos"] = infos;
			json["DailyTime"] = m_DailyTime.Ticks;
			json["DailyTaskCount"] = UserDataJson.ToObject(m_DailyTaskCount);
			json["DailyTaskReward"] = UserDataJson.ToArray(m_DailyTaskReward);
			json["WantedStartTime"] = m_WantedStartTime;
			json["WantedBuyTime"] = m_WantedBuyTime;
			json["WeekBattleStartTime"] = m_WeekBattleStartTime;
			json["WeekBattleBuyTime"] = m_WeekBattleBuyTime;
			json["HighLevelStartTime"] = UserDataJson.ToObject(m_HighLevelStartTime);
			json["HighLevelBuyTime"] = UserDataJson.ToObject(m_HighLevelBuyTime);
			json["TempItems"] = UserDataJson.ToObject(m_TempItems);
			json["SharedRewardGetCount"] = m_SharedRewardGetCount;
			json["MingFruitPlantTime"] = m_MingFruitPlantTime;
			json["SlotType"] = m_SlotType;
			json["WantedScore"] = m_WantedScore;
			json["WantedBeatIndex"] = m_WantedBeatIndex;
			json["WeekBattleId"] = m_WeekBattleId;
			json["WeekBattleRankId"] = m_WeekBattleRankId;
			json["WeekBattleDayScore"] = m_WeekBattleDayScore;
			json["WeekBattleWeekScore"] = m_WeekBattleWeekScore;
			json["WeekBattleDayTime"] = m_WeekBattleDayTime.Ticks;
			json["WeekBattleWeekStart"] = m_WeekBattleWeekStart.Ticks;
			json["WeekBattleDailyGot"] = UserDataJson.ToArray(m_WeekBattleDailyGot);
			json["WeekBattleWeeklyGot"] = UserDataJson.ToArray(m_WeekBattleWeeklyGot);
			json["PlantItems"] = UserDataJson.ToObject(m_PlantItems);
			JsonObject times = new JsonObject();
			foreach (var pair in m_PlantTimes)
			{
				times[pair.Key.ToString()] = pair.Value;
			}
			json["PlantTimes"] = times;
			json["PlantGrown"] = UserDataJson.ToArray(m_PlantGrown);
		}

		public void ClearData()
		{
			// Resets every persisted field through ReadFromFile with an empty object; the
			// in-memory rank lists and portraits are kept.
			ReadFromFile(new JsonObject());
		}

		/// <summary>
		/// A new player hears the game and has the start time of this device recorded.
		/// </summary>
		public void SetDefaultValue()
		{
			// ReadFromFile gives false for a missing audio key, so only this method turns audio on
			// for a new player; ClearData does not call it.
			m_IsAudioOpen = true;
			m_DeviceStartTime = TimeManager.Instance.GetTimeNowStamp().ToString();
		}
		#endregion
	}
}
