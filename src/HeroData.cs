using System;
using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// The player's hero: a character that also learns block types, one at a time, over a
	/// learning time counted in minutes.
	/// </summary>
	public class HeroData : GameCharacterData
	{
		#region member
		private List<LearnBlockType> m_AddBlockType = new List<LearnBlockType>();
		private LearnBlockType m_InProgressLearnBlock = LearnBlockType.None;
		private int m_LearnProgress;
		private int m_NowMin;
		private int m_StartLearnMin;
		private DateTime m_StartLearnTime;
		#endregion

		public HeroData(int id) : base(id)
		{
		}

		#region property
		public List<LearnBlockType> AddBlockType
		{
			get { return m_AddBlockType; }
		}

		/// <summary>
		/// The weapon's block type followed by each learned block type of the same name.
		/// </summary>
		public List<BlockType> AllBlockType
		{
			get
			{
				List<BlockType> list = new List<BlockType>();
				BlockType weapon = GetWeaponBlockType();
				if (weapon != BlockType.None)
				{
					list.Add(weapon);
				}
				for (int i = 0; i < m_AddBlockType.Count; i++)
				{
					BlockType type;
					if (Enum.TryParse(m_AddBlockType[i].ToString(), out type) && !list.Contains(type))
					{
						list.Add(type);
					}
				}
				return list;
			}
		}

		public LearnBlockType InProgressLearnBlock
		{
			get { return m_InProgressLearnBlock; }
			set { m_InProgressLearnBlock = value; }
		}

		public int LearnProgress
		{
			get { return m_LearnProgress; }
			set { m_LearnProgress = value; }
		}

		/// <summary>
		/// Minutes already learned of the block in progress.
		/// </summary>
		public int NowMin
		{
			get { return m_NowMin; }
			set { m_NowMin = value; }
		}

		/// <summary>
		/// Minutes of the learning run started at StartLearnTime.
		/// </summary>
		public int StartLearnMin
		{
			get { return m_StartLearnMin; }
			set { m_StartLearnMin = value; }
		}

		public DateTime StartLearnTime
		{
			get { return m_StartLearnTime; }
			set { m_StartLearnTime = value; }
		}
		#endregion

		/// <summary>
		/// The item data of the weapon the hero holds; null without one.
		/// </summary>
		public ItemData GetWeaponData()
		{
			List<int> equips = EquipmentInfo();
			for (int i = 0; i < equips.Count; i++)
			{
				ItemData data = ItemDataManager.Instance.GetData(equips[i]);
				if (data != null && data.ItemType == ItemType.Weapon)
				{
					return data;
				}
			}
			return null;
		}
	}
}
