using UnityEngine;

namespace Garvibex
{
	/// <summary>
	/// What the player knows of a friend: name, portrait index and, once loaded, the social
	/// platform's portrait.
	/// </summary>
	public class FriendInfo
	{
		private string m_Name = string.Empty;
		private int m_IconIndex;
		private Sprite m_SocialPortrait;

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public int IconIndex
		{
			get { return m_IconIndex; }
			set { m_IconIndex = value; }
		}

		public Sprite SocialPortrait
		{
			get { return m_SocialPortrait; }
			set { m_SocialPortrait = value; }
		}
	}
}
