using System;
using System.Collections.Generic;
using SimpleJson;

namespace Garvibex
{
	/// <summary>
	/// The characters the player owns with their equipment, the team on battle, the hero and what
	/// it has learned, and the characters not yet seen on the battle screen.
	/// </summary>
	public class UserCharacterData : IUserData
	{
		#region default
		// the character the start tutorial gives and the demo level plays with
		const int StartGameCharacterId = 60003;
		#endregion

		#region member
		private HeroData m_HeroData;
		private Dictionary<int, GameCharacterData> m_Characters = new Dictionary<int, GameCharacterData>();
		private List<int> m_OnBattle = new List<int>();
		private List<int> m_NewCharacters = new List<int>();
		#endregion

		public HeroData HeroData
		{
			get { return m_HeroData; }
		}

		public void AddCharacter(int charId)
		{
			if (!m_Characters.ContainsKey(charId))
			{
				m_Characters[charId] = new GameCharacterData(charId);
				m_NewCharacters.Add(charId);
			}
		}

		public GameCharacterData GetCharacterHad(int charId)
		{
			GameCharacterData data;
			return m_Characters.TryGetValue(charId, out data) ? data : null;
		}

		/// <summary>
		/// The team on battle in order, with the hero first when asked for.
		/// </summary>
		public List<GameCharacterData> GetAllOnBattleCharacter(bool withHero = false)
		{
			List<GameCharacterData> list = new List<GameCharacterData>();
			if (withHero && m_HeroData != null)
			{
				list.Add(m_HeroData);
			}
			for (int i = 0; i < m_OnBattle.Count; i++)
			{
				GameCharacterData data = GetCharacterHad(m_OnBattle[i]);
				if (data != null)
				{
					list.Add(data);
				}
			}
			return list;
		}

		/// <summary>
		/// Every character owned, hero aside, in the order they came.
		/// </summary>
		public List<GameCharacterData> GetAllCharacterHad()
		{
			return new List<GameCharacterData>(m_Characters.Values);
		}

		/// <summary>
		/// Puts an owned character into the battle team (last) or takes it out, and saves.
		/// </summary>
		public void SetOnBattle(int charId, bool onBattle)
		{
			m_OnBattle.Remove(charId);
			if (onBattle && GetCharacterHad(charId) != null)
			{
				m_OnBattle.Add(charId);
			}
			UserDataManager.Instance.WriterToFile(UserDataType.CharacterData);
		}

		public bool IsOnBattle(int charId)
		{
			return m_OnBattle.Contains(charId);
		}

		/// <summary>
		/// The character (the hero too) who wears the item; null when no one does.
		/// </summary>
		public GameCharacterData GetEquipOwner(int itemId)
		{
			List<GameCharacterData> all = GetAllCharacterHad();
			all.Insert(0, m_HeroData);
			return all.Find(c => c != null && c.EquipmentInfo().Contains(itemId));
		}

		/// <summary>
		/// The character puts on a weapon or equipment the package holds, taking it from whoever
		/// wore it; a weapon takes the place of the weapon it held. Saves; false when it can't.
		/// </summary>
		public bool Equip(GameCharacterData data, int itemId)
		{
			ItemData item = ItemDataManager.Instance.GetData(itemId);
			if (item == null || (item.ItemType != ItemType.Weapon && item.ItemType != ItemType.Equipment)
				|| UserDataManager.Instance.UserPackageData.GetEquipCount(itemId) <= 0)
			{
				return false;
			}
			GameCharacterData owner = GetEquipOwner(itemId);
			if (owner != null)
			{
				owner.EquipmentInfo().Remove(itemId);
			}
			if (item.ItemType == ItemType.Weapon)
			{
				data.EquipmentInfo().RemoveAll(id => ItemDataManager.Instance.GetData(id).ItemType == ItemType.Weapon);
			}
			data.EquipmentInfo().Add(itemId);
			UserDataManager.Instance.WriterToFile(UserDataType.CharacterData);
			return true;
		}

		public void TakeOff(GameCharacterData data, int itemId)
		{
			data.EquipmentInfo().Remove(itemId);
			UserDataManager.Instance.WriterToFile(UserDataType.CharacterData);
		}

		public bool IsOnBattleHadNewMask()
		{
			return m_NewCharacters.Count > 0;
		}

		/// <summary>
		/// The battle screen has shown every new character.
		/// </summary>
		public void ClearNewCharacters()
		{
			m_NewCharacters.Clear();
			UserDataManager.Instance.WriterToFile(UserDataType.CharacterData);
		}

		public List<GameCharacterData> GetDemoLevelOnBattleCharacter()
		{
			List<GameCharacterData> list = new List<GameCharacterData>();
			list.Add(new GameCharacterData(StartGameCharacterId));
			return list;
		}

		public HeroData GetDemoHero()
		{
			HeroData hero = new HeroData((int)m_HeroData.DataId);
			hero.AddBlockType.AddRange(m_HeroData.AddBlockType);
			return hero;
		}

		/// <summary>
		/// After the start tutorial the player owns its character and takes it into battle.
		/// </summary>
		public void ForStartGame()
		{
			AddCharacter(StartGameCharacterId);
			if (!m_OnBattle.Contains(StartGameCharacterId))
			{
				m_OnBattle.Add(StartGameCharacterId);
			}
			UserDataManager.Instance.WriterToFile(UserDataType.CharacterData);
		}

		/// <summary>
		/// The hero learns every block type (debug).
		/// </summary>
		public void HeroGetAllBlock()
		{
			m_HeroData.AddBlockType.Clear();
			foreach (LearnBlockType type in Enum.GetValues(typeof(LearnBlockType)))
			{
				if (type != LearnBlockType.None)
				{
					m_HeroData.AddBlockType.Add(type);
				}
			}
			m_HeroData.InProgressLearnBlock = LearnBlockType.None;
			UserDataManager.Instance.WriterToFile(UserDataType.CharacterData);
		}

		static int FindHeroId()
		{
			List<int> all = CharacterDataManager.Instance.GetAllCanUseCharacter();
			for (int i = 0; i < all.Count; i++)
			{
				CharacterData data = CharacterDataManager.Instance.GetData(all[i]);
				if (data != null && data.IsHero)
				{
					return all[i];
				}
			}
			return 0;
		}

		#region IUserData
		public void ReadFromFile(JsonObject json)
		{
			m_Characters.Clear();
			JsonObject chars = UserDataJson.GetObject(json, "Characters");
			foreach (var pair in chars)
			{
				GameCharacterData data = new GameCharacterData(int.Parse(pair.Key));
				data.EquipmentInfo().AddRange(UserDataJson.GetIntList(chars, pair.Key));
				m_Characters[int.Parse(pair.Key)] = data;
			}
			m_OnBattle = UserDataJson.GetIntList(json, "OnBattle");
			m_NewCharacters = UserDataJson.GetIntList(json, "NewCharacters");
			m_HeroData = null;
			JsonObject hero = UserDataJson.GetObject(json, "Hero");
			if (hero.ContainsKey("Id"))
			{
				m_HeroData = new HeroData(UserDataJson.GetInt(hero, "Id"));
				m_HeroData.EquipmentInfo().AddRange(UserDataJson.GetIntList(hero, "Equip"));
				foreach (int type in UserDataJson.GetIntList(hero, "AddBlockType"))
				{
					m_HeroData.AddBlockType.Add((LearnBlockType)type);
				}
				m_HeroData.InProgressLearnBlock = (LearnBlockType)UserDataJson.GetInt(hero, "InProgress");
				m_HeroData.LearnProgress = UserDataJson.GetInt(hero, "LearnProgress");
				m_HeroData.NowMin = UserDataJson.GetInt(hero, "NowMin");
				m_HeroData.StartLearnMin = UserDataJson.GetInt(hero, "StartLearnMin");
				m_HeroData.StartLearnTime = UserDataJson.GetTime(hero, "StartLearnTime");
			}
		}

		public void WriteToFile(JsonObject json)
		{
			JsonObject chars = new JsonObject();
			foreach (var pair in m_Characters)
			{
				chars[pair.Key.ToString()] = UserDataJson.ToArray(pair.Value.EquipmentInfo());
			}
			json["Characters"] = chars;
			json["OnBattle"] = UserDataJson.ToArray(m_OnBattle);
			json["NewCharacters"] = UserDataJson.ToArray(m_NewCharacters);
			if (m_HeroData != null)
			{
				JsonObject hero = new JsonObject();
				hero["Id"] = (int)m_HeroData.DataId;
				hero["Equip"] = UserDataJson.ToArray(m_HeroData.EquipmentInfo());
				List<int> learned = m_HeroData.AddBlockType.ConvertAll(t => (int)t);
				hero["AddBlockType"] = UserDataJson.ToArray(learned);
				hero["InProgress"] = (int)m_HeroData.InProgressLearnBlock;
				hero["LearnProgress"] = m_HeroData.LearnProgress;
				hero["NowMin"] = m_HeroData.NowMin;
				hero["StartLearnMin"] = m_HeroData.StartLearnMin;
				hero["StartLearnTime"] = m_HeroData.StartLearnTime.Ticks;
				json["Hero"] = hero;
			}
		}

		public void ClearData()
		{
			ReadFromFile(new JsonObject());
		}

		/// <summary>
		/// A new player has the hero and no other character.
		/// </summary>
		public void SetDefaultValue()
		{
			if (m_HeroData == null)
			{
				m_HeroData = new HeroData(FindHeroId());
			}
		}
		#endregion
	}
}
