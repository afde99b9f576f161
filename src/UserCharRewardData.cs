using System;
using PelviRio.UI;

namespace Garvibex
{
	/// <summary>
	/// A character reward row with its state for this player; sorts claimable first, then in
	/// progress, then the rest, each by id.
	/// </summary>
	public class UserCharRewardData : IComparable
	{
		private CharRewardData m_Data;
		private UIRewardType m_Type;

		public UserCharRewardData(CharRewardData data, UIRewardType type)
		{
			m_Data = data;
			m_Type = type;
		}

		public CharRewardData Data
		{
			get { return m_Data; }
		}

		public UIRewardType Type
		{
			get { return m_Type; }
		}

		public int CompareTo(object obj)
		{
			UserCharRewardData other = (UserCharRewardData)obj;
			int order = GetOrder(m_Type).CompareTo(GetOrder(other.m_Type));
			return order != 0 ? order : m_Data.Id.CompareTo(other.m_Data.Id);
		}

		static int GetOrder(UIRewardType type)
		{
			if (type == UIRewardType.CanReward)
			{
				return 0;
			}
			return type == UIRewardType.InProgress ? 1 : 2;
		}
	}
}
