/*
 * Holds the player's currencies and their purchase and claim records in memory, and moves them to
 * and from one JSON object through UserDataJson. The plain adders only change counts. The timed
 * checks for energy, free draws and signs read TimeManager's clock. The unlimited-energy and order
 * methods ask UserDataManager to write the currency data at once, and most other changes wait for
 * a caller to save. Day checks compare calendar dates, so a claim stamped today blocks another
 * until TimeManager's date changes. ReadFromFile replaces every field, and SetDefaultValue only
 * sets the starting energy and level.
 */
using System;
using System.Collections.Generic;
using SimpleJson;
using Garvibex.UI;
using PelviRio;
using Garvibex.Proto.Common;

namespace Garvibex
{
	/// <summary>
	/// The player's money and what was bought or claimed with it: coins, cash, divination cash,
	/// energy, the free draw timer, sign and character rewards, first charges, gift packs and the
	/// pay orders not yet checked with the server.
	/// </summary>
	public class UserCurrencyData : IUserData
	{
		#region default
		/// <summary>
		/// Energy a new player starts with, set only by SetDefaultValue; ReadFromFile gives zero
		/// when the key is absent.
		/// </summary>
		const int StartEnergy = 30;
		const int StartEnergyLv = 1;
		#endregion

		#region member
		private int m_Coin;
		private int m_Cash;
		private int m_DivCash;
		private int m_Energy;
		private int m_EnergyLv;
		private int m_CallOneCount;
		/// <summary>
		/// Moment of the last free draw; zero ticks before any, so IsFreeCallReady is true for a
		/// new player.
		/// </summary>
		private DateTime m_FreeCallTime;
		/// <summary>
		/// End of the unlimited-energy period; a time in the past, or zero ticks, means no period
		/// is running.
		/// </summary>
		private DateTime m_UnLimitEnergyEnd;
		private bool m_OneRMBHadBuy;
		private bool m_SixRMBHadBuy;
		private DateTime m_SpeLoginRewardTime;
		/// <summary>
		/// Sign type cast to int, mapped to the reward ids claimed for it; a type absent from the
		/// map counts as nothing claimed.
		/// </summary>
		private Dictionary<int, List<int>> m_SignRewards = new Dictionary<int, List<int>>();
		/// <summary>
		/// Stamped by any sign claim that is not the daily one; IsSevenDayRewardCanGet and
		/// IsSignToday compare only its date.
		/// </summary>
		private DateTime m_LastSignTime;
		private DateTime m_DailySignTime;
		private List<int> m_CharRewards = new List<int>();
		private List<int> m_StarQuestRewards = new List<int>();
		private List<int> m_FirstCharges = new List<int>();
		/// <summary>
		/// Charge activity id to its running count; an absent id reads as zero through
		/// GetChargeAcitveCount.
		/// </summary>
		private Dictionary<int, int> m_ChargeActiveCount = new Dictionary<int, int>();
		private List<int> m_ChargeActiveGet = new List<int>();
		/// <summary>
		/// Order ids as strings; AddUnCheckOrderId refuses duplicates, and the list is written to
		/// file with the rest of the currency data.
		/// </summary>
		private List<string> m_UnCheckOrderIds = new List<string>();
		/// <summary>
		/// Product names of SMS payments, appended as given with no duplicate check.
		/// </summary>
		private List<string> m_SMSPayOrders = new List<string>();
		#endregion

		#region property
		public int Coin
		{
			get { return m_Coin; }
		}

		public int Cash
		{
			get { return m_Cash; }
		}

		public int DivCash
		{
			get { return m_DivCash; }
		}

		public int Energy
		{
			get { return m_Energy; }
		}

		public int EnergyLv
		{
			get { return m_EnergyLv; }
			set { m_EnergyLv = value; }
		}

		public int CallOneCount
		{
			get { return m_CallOneCount; }
			set { m_CallOneCount = value; }
		}
		#endregion

		#region currency
		/// <summary>
		/// A negative count subtracts; nothing here saves, so the caller must write the currency
		/// data to keep the change.
		/// </summary>
		public void AddCoin(int count)
		{
			m_Coin += count;
		}

		public void AddCash(int count)
		{
			m_Cash += count;
		}

		public void AddDivCash(int count)
		{
			m_DivCash += count;
		}

		public void AddEnergy(int count)
		{
			m_Energy += count;
		}

		/// <summary>
		/// Extends the unlimited-energy time by the given seconds (a store gift's minutes times 60),
		/// from now or from the end of a period still running.
		/// </summary>
		public void AddUnLimitEnergyTime(int seconds)
		{
			// Takes the later of now and the current end, so unused time is kept and added to.
			DateTime now = TimeManager.Instance.GetTimeNow();
			DateTime start = m_UnLimitEnergyEnd > now ? m_UnLimitEnergyEnd : now;
			// If the period ends in 10 minutes and 3600 seconds are added, the new end is 70
			// minutes from now; if it ended an hour ago, the new end is 60 minutes from now.
			m_UnLimitEnergyEnd = start.AddSeconds(seconds);
			UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
		}

		public bool IsInUnLimitEnergyTime()
		{
			// The comparison is strict, so at the exact end moment the period reads as over.
			return TimeManager.Instance.GetTimeNow() < m_UnLimitEnergyEnd;
		}
		#endregion

		#region free call
		public void SetFreeCallTime()
		{
			// Not saved here; the caller writes the currency data.
			m_FreeCallTime = TimeManager.Instance.GetTimeNow();
		}

		public bool IsFreeCallReady()
		{
			// The config value is in hours: with a last draw at 08:00 and 24 hours, the draw is
			// ready from 08:00 the next day, and with zero ticks stored it is ready at once.
			return TimeManager.Instance.GetTimeNow() >= m_FreeCallTime.AddHours(GameConfigDataManager.Instance.FreeCallTime);
		}

		/// <summary>
		/// The time from now back to the last free draw (negative); the caller adds the free-draw
		/// hours to get the countdown.
		/// </summary>
		public TimeSpan GetFreeCallLeftTime()
		{
			// A draw 2 hours ago gives minus 2 hours; with 24 free-draw hours the caller's sum is
			// 22 hours left.
			return m_FreeCallTime - TimeManager.Instance.GetTimeNow();
		}
		#endregion

		#region sign and rewards
		public bool IsSignRewardGet(int id, SignType type)
		{
			List<int> list;
			// A type never claimed returns false through the short circuit, without a list lookup.
			return m_SignRewards.TryGetValue((int)type, out list) && list.Contains(id);
		}

		public void GetSignReward(int id, SignType type)
		{
			// The list for a type is created on its first claim, and a repeated id is not added
			// again, so GetSignCount counts distinct ids.
			if (!m_SignRewards.ContainsKey((int)type))
			{
				m_SignRewards[(int)type] = new List<int>();
			}
			if (!m_SignRewards[(int)type].Contains(id))
			{
				m_SignRewards[(int)type].Add(id);
			}
			// The daily sign and the seven-day claims each keep their own day.
			if (type == SignType.Daily)
			{
				m_DailySignTime = TimeManager.Instance.GetTimeNow();
			}
			else
			{
				m_LastSignTime = TimeManager.Instance.GetTimeNow();
			}
		}

		public int GetSignCount(SignType type)
		{
			List<int> list;
			return m_SignRewards.TryGetValue((int)type, out list) ? list.Count : 0;
		}

		/// <summary>
		/// True while today's daily sign is not taken.
		/// </summary>
		public bool IsHadSign()
		{
			// Zero ticks on a first run falls on a date long past, so a new player reads as not
			// yet signed today.
			return !IsToday(m_DailySignTime);
		}

		public bool IsSevenDayRewardCanGet()
		{
			List<int> list;
			// With 3 seven-day rewards claimed it looks for row 4 in SevenDayRewardDataManager, so
			// claims stop once the rows run out; any non-daily sign claim today also blocks it.
			int got = m_SignRewards.TryGetValue((int)SignType.SevenDay, out list) ? list.Count : 0;
			return !IsToday(m_LastSignTime) && SevenDayRewardDataManager.Instance.GetData(got + 1) != null;
		}

		public bool IsSpeLoginRewardCanGet()
		{
			// Needs the activity open and no claim on today's date; GetSpeLoginReward only stamps
			// the time and does not save.
			return ActiveDataManager.Instance.IsActiveOpen(ActiveType.SpeLoginReward) && !IsToday(m_SpeLoginRewardTime);
		}

		public void GetSpeLoginReward()
		{
			m_SpeLoginRewardTime = TimeManager.Instance.GetTimeNow();
		}

		public void GetCharReward(int id)
		{
			if (!m_CharRewards.Contains(id))
			{
				m_CharRewards.Add(id);
			}
		}

		public bool IsCharRewardGet(int id)
		{
			return m_CharRewards.Contains(id);
		}

		public void GetStarQuestReward(int id)
		{
			if (!m_StarQuestRewards.Contains(id))
			{
				m_StarQuestRewards.Add(id);
			}
		}

		public bool IsStarQuestRewardGet(int id)
		{
			return m_StarQuestRewards.Contains(id);
		}

		internal bool IsSignToday()
		{
			return IsToday(m_LastSignTime);
		}

		/// <summary>
		/// Compares calendar dates, not 24-hour spans: a claim at 23:59 and a check at 00:01 fall
		/// on different days.
		/// </summary>
		static bool IsToday(DateTime time)
		{
			return time.Date == TimeManager.Instance.GetTimeNow().Date;
		}
		#endregion

		#region charge
		public bool IsFirstCharge(int id)
		{
			// True until AddFirstCharge records the id, so every product counts as a first charge
			// until then.
			return !m_FirstCharges.Contains(id);
		}

		public void AddFirstCharge(int id)
		{
			if (!m_FirstCharges.Contains(id))
			{
				m_FirstCharges.Add(id);
			}
		}

		public void AddChargeActiveCount(int activeId, int count)
		{
			// Adds to the activity's count, starting from zero when it has none; not saved here.
			m_ChargeActiveCount[activeId] = GetChargeAcitveCount(activeId) + count;
		}

		public int GetChargeAcitveCount(int activeId)
		{
			int count;
			return m_ChargeActiveCount.TryGetValue(activeId, out count) ? count : 0;
		}

		public bool IsChargeActiveGet(int activeId)
		{
			return m_ChargeActiveGet.Contains(activeId);
		}

		public void AddChargeActiveGet(int activeId)
		{
			if (!m_ChargeActiveGet.Contains(activeId))
			{
				m_ChargeActiveGet.Add(activeId);
			}
		}

		public bool IsOneRMBHadBuy()
		{
			// These set-once flags are cleared only by ReadFromFile, which ClearData calls.
			return m_OneRMBHadBuy;
		}

		public void OneRMBHadBuy()
		{
			m_OneRMBHadBuy = true;
		}

		public bool IsSixRMBHadBuy()
		{
			return m_SixRMBHadBuy;
		}

		public void SixRMBHadBuy()
		{
			m_SixRMBHadBuy = true;
		}
		#endregion

		#region orders
		/// <summary>
		/// Keeps a pay order until the server has checked it, so an order paid while the game
		/// closes is still checked on the next run.
		/// </summary>
		public void AddUnCheckOrderId(string orderId)
		{
			if (!m_UnCheckOrderIds.Contains(orderId))
			{
				m_UnCheckOrderIds.Add(orderId);
				UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
			}
		}

		/// <summary>
		/// False when the order was not waiting, so one order is never used twice.
		/// </summary>
		public bool RemoveUnCheckOrderId(string orderId)
		{
			bool removed = m_UnCheckOrderIds.Remove(orderId);
			if (removed)
			{
				// Saves only when an id was really removed.
				UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
			}
			return removed;
		}

		public void CheckUnCheckOrder()
		{
			// Sends one check command per waiting id and removes none itself; ids leave the list
			// only through RemoveUnCheckOrderId.
			for (int i = 0; i < m_UnCheckOrderIds.Count; i++)
			{
				CheckOrderIdCmd cmd = new CheckOrderIdCmd();
				cmd.OrderId = m_UnCheckOrderIds[i];
				NetworkManager.Instance.Send(cmd);
			}
		}

		public void AddSMSPayOrder(string productName)
		{
			m_SMSPayOrders.Add(productName);
			UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
		}
		#endregion

		#region IUserData
		public void ReadFromFile(JsonObject json)
		{
			// Every field is replaced; a missing key gives zero, false or a DateTime of zero
			// ticks, so reading an empty object resets the data, which ClearData relies on.
			m_Coin = UserDataJson.GetInt(json, "Coin");
			m_Cash = UserDataJson.GetInt(json, "Cash");
			m_DivCash = UserDataJson.GetInt(json, "DivCash");
			m_Energy = UserDataJson.GetInt(json, "Energy");
			m_EnergyLv = UserDataJson.GetInt(json, "EnergyLv");
			m_CallOneCount = UserDataJson.GetInt(json, "CallOneCount");
			m_FreeCallTime = UserDataJson.GetTime(json, "FreeCallTime");
			m_UnLimitEnergyEnd = UserDataJson.GetTime(json, "UnLimitEnergyEnd");
			m_OneRMBHadBuy = UserDataJson.GetBool(json, "OneRMB");
			m_SixRMBHadBuy = UserDataJson.GetBool(json, "SixRMB");
			m_SpeLoginRewardTime = UserDataJson.GetTime(json, "SpeLoginRewardTime");
			m_LastSignTime = UserDataJson.GetTime(json, "LastSignTime");
			m_DailySignTime = UserDataJson.GetTime(json, "DailySignTime");
			// The map is cleared and refilled; its keys are the sign types written as decimal text
			// by WriteToFile and parsed back with int.Parse.
			m_SignRewards.Clear();
			JsonObject signs = UserDataJson.GetObject(json, "SignRewards");
			foreach (var pair in signs)
			{
				m_SignRewards[int.Parse(pair.Key)] = UserDataJson.GetIntList(signs, pair.Key);
			}
			m_CharRewards = UserDataJson.GetIntList(json, "CharRewards");
			m_StarQuestRewards = UserDataJson.GetIntList(json, "StarQuestRewards");
			m_FirstCharges = UserDataJson.GetIntList(json, "FirstCharges");
			// GetIntMap and the list readers build new collections, so the old ones are dropped
			// rather than cleared.
			m_ChargeActiveCount = UserDataJson.GetIntMap(json, "ChargeActiveCount");
			m_ChargeActiveGet = UserDataJson.GetIntList(json, "ChargeActiveGet");
			m_UnCheckOrderIds = UserDataJson.GetStringList(json, "UnCheckOrderIds");
			m_SMSPayOrders = UserDataJson.GetStringList(json, "SMSPayOrders");
		}

		public void WriteToFile(JsonObject json)
		{
			json["Coin"] = m_Coin;
			json["Cash"] = m_Cash;
			json["DivCash"] = m_DivCash;
			json["Energy"] = m_Energy;
			json["EnergyLv"] = m_EnergyLv;
			json["CallOneCount"] = m_CallOneCount;
			// Times are written as DateTime ticks, which UserDataJson.GetTime turns back into a
			// DateTime.
			json["FreeCallTime"] = m_FreeCallTime.Ticks;
			json["UnLimitEnergyEnd"] = m_UnLimitEnergyEnd.Ticks;
			json["OneRMB"] = m_OneRMBHadBuy;
			json["SixRMB"] = m_SixRMBHadBuy;
			json["SpeLoginRewardTime"] = m_SpeLoginRewardTime.Ticks;
			json["LastSignTime"] = m_LastSignTime.Ticks;
			json["DailySignTime"] = m_DailySignTime.Ticks;
			JsonObject signs = new JsonObject();
			// JSON object keys are strings, so each sign type is written as its number in text.
			foreach (var pair in m_SignRewards)
			{
				signs[pair.Key.ToString()] = UserDataJson.ToArray(pair.Value);
			}
			json["SignRewards"] = signs;
			json["CharRewards"] = UserDataJson.ToArray(m_CharRewards);
			json["StarQuestRewards"] = UserDataJson.ToArray(m_StarQuestRewards);
			json["FirstCharges"] = UserDataJson.ToArray(m_FirstCharges);
			json["ChargeActiveCount"] = UserDataJson.ToObject(m_ChargeActiveCount);
			json["ChargeActiveGet"] = UserDataJson.ToArray(m_ChargeActiveGet);
			json["UnCheckOrderIds"] = UserDataJson.ToArray(m_UnCheckOrderIds);
			json["SMSPayOrders"] = UserDataJson.ToArray(m_SMSPayOrders);
		}

		public void ClearData()
		{
			ReadFromFile(new JsonObject());
		}

		public void SetDefaultValue()
		{
			// Coins, cash and the other fields keep whatever they hold; only energy and its level
			// are set.
			m_Energy = StartEnergy;
			m_EnergyLv = StartEnergyLv;
		}
		#endregion
	}
}
