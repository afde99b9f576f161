using System;

namespace Common
{
	/// <summary>
	/// A seed planted on the world tree: its place, item, when it was planted and whether its
	/// fruit can be taken.
	/// </summary>
	public class WorldTreePlantData
	{
		#region member
		private int m_Index;
		private int m_ItemId;
		private DateTime m_StartPlantTime;
		private bool m_CanGet;
		#endregion

		public WorldTreePlantData( int index, int itemId, DateTime startPlantTime, bool canGet )
		{
			m_Index = index;
			m_ItemId = itemId;
			m_StartPlantTime = startPlantTime;
			m_CanGet = canGet;
		}

		#region property
		public int Index
		{
			get
			{
				return m_Index;
			}
		}

		public int ItemId
		{
			get
			{
				return m_ItemId;
			}
		}

		public DateTime StartPlantTime
		{
			get
			{
				return m_StartPlantTime;
			}
		}

		public bool CanGet
		{
			get
			{
				return m_CanGet;
			}
		}
		#endregion
	}
}
