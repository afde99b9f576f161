using System.Collections.Generic;
using SimpleJson;

namespace Garvibex
{
	/// <summary>
	/// The items the player holds, by item id: equipment, pieces, seeds, battle items and the
	/// rest, with the equipment not yet seen marked new.
	/// </summary>
	public class UserPackageData : IUserData
	{
		#region member
		private Dictionary<int, int> m_Items = new Dictionary<int, int>();
		private List<int> m_NewEquips = new List<int>();
		#endregion

		public void AddItem(UserItemData data)
		{
			if (data != null && data.Count > 0)
			{
				m_Items[data.ItemId] = GetItemCount(data.ItemId) + data.Count;
			}
		}

		public void AddNewEquip(UserItemData data)
		{
			if (!m_NewEquips.Contains(data.ItemId))
			{
				m_NewEquips.Add(data.ItemId);
			}
		}

		public List<UserItemData> GetAllItem()
		{
			List<UserItemData> items = new List<UserItemData>();
			foreach (var pair in m_Items)
			{
				items.Add(new UserItemData(pair.Key, pair.Value));
			}
			return items;
		}

		public int GetItemCount(int itemId)
		{
			int count;
			return m_Items.TryGetValue(itemId, out count) ? count : 0;
		}

		public int GetEquipCount(int itemId)
		{
			return GetItemCount(itemId);
		}

		/// <summary>
		/// Takes count of the item and saves; with fewer held nothing is taken and false comes
		/// back.
		/// </summary>
		public bool UseItem(int itemId, int count = 1)
		{
			int had = GetItemCount(itemId);
			if (had < count)
			{
				return false;
			}
			if (had == count)
			{
				m_Items.Remove(itemId);
				m_NewEquips.Remove(itemId);
			}
			else
			{
				m_Items[itemId] = had - count;
			}
			UserDataManager.Instance.WriterToFile(UserDataType.PackageData);
			return true;
		}

		/// <summary>
		/// The pieces held of the character's card; null when the character has no pieces.
		/// </summary>
		public UserItemData GetPieceCountByCharId(int charId)
		{
			List<ItemData> all = ItemDataManager.Instance.GetAllData();
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i].ItemType == ItemType.Character && all[i].GetCharacterId() == charId)
				{
					UserItemData piece = ItemDataManager.Instance.GetItemToPiece(all[i].Id);
					return piece == null ? null : new UserItemData(piece.ItemId, GetItemCount(piece.ItemId));
				}
			}
			return null;
		}

		public bool IsCharacterHadNewEquip(GameCharacterData character)
		{
			for (int i = 0; i < m_NewEquips.Count; i++)
			{
				ItemData data = ItemDataManager.Instance.GetData(m_NewEquips[i]);
				if (data != null && data.GetCharacterId() == (int)character.DataId)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True when some piece is held as often as its compound needs.
		/// </summary>
		public bool IsHadItemCanCompound()
		{
			foreach (var pair in m_Items)
			{
				ItemData data = ItemDataManager.Instance.GetData(pair.Key);
				if (data != null && data.ItemType == ItemType.Piece && data.GetPieceData() != null
					&& pair.Value >= data.GetPieceData().NeedCount)
				{
					return true;
				}
			}
			return false;
		}

		#region IUserData
		public void ReadFromFile(JsonObject json)
		{
			m_Items = UserDataJson.GetIntMap(json, "Items");
			m_NewEquips = UserDataJson.GetIntList(json, "NewEquips");
		}

		public void WriteToFile(JsonObject json)
		{
			json["Items"] = UserDataJson.ToObject(m_Items);
			json["NewEquips"] = UserDataJson.ToArray(m_NewEquips);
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
