using PelviRio.UI;

namespace Garvibex
{
	/// <summary>
	/// The reward state of one level scene's star quest.
	/// </summary>
	public class UserStarQuestData
	{
		private UIRewardType m_Type;

		public UserStarQuestData(UIRewardType type)
		{
			m_Type = type;
		}

		public UIRewardType Type
		{
			get { return m_Type; }
		}
	}
}
