namespace PelviRio.UI
{
	/// <summary>
	/// A friend's score in a ranking; the name and portrait come from the friend's FriendInfo.
	/// </summary>
	public class FriendScore
	{
		private string m_UDID;
		private string m_Score;

		public string UDID
		{
			get { return m_UDID; }
			set { m_UDID = value; }
		}

		public string Score
		{
			get { return m_Score; }
			set { m_Score = value; }
		}
	}
}
