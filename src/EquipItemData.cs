using Garvibex.UI;

namespace Garvibex
{
	/// <summary>
	/// An item as the package and equipment panels show it: the item with a count, its state and
	/// how many a character may equip (-1 for no limit).
	/// </summary>
	public class EquipItemData
	{
		#region member
		private ItemData m_ItemData;
		private int m_EquipItemCount;
		private EquipState m_ItemState;
		private int m_EquipItemLimiteCount;
		#endregion

		/// <summary>
		/// An item not held: its count is 0.
		/// </summary>
		public EquipItemData( ItemData data, EquipState state, int limit )
		{
			m_ItemData = data;
			m_ItemState = state;
			m_EquipItemLimiteCount = limit;
		}

		public EquipItemData( UserItemData data, EquipState state, int limit )
			: this( data.Data ?? new ItemData( ), state, limit )
		{
			m_EquipItemCount = data.Count;
		}

		#region property
		public ItemData ItemData
		{
			get
			{
				return m_ItemData;
			}
		}

		public int EquipItemId
		{
			get
			{
				return m_ItemData.Id;
			}
		}

		public int EquipItemCount
		{
			get
			{
				return m_EquipItemCount;
			}
		}

		public EquipState ItemState
		{
			get
			{
				return m_ItemState;
			}
		}

		public int EquipItemLimiteCount
		{
			get
			{
				return m_EquipItemLimiteCount;
			}
		}
		#endregion
	}
}
