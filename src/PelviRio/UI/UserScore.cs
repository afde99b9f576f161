namespace PelviRio.UI
{
	/// <summary>
	/// One row of a world ranking: who scored and what, as the rank list shows it.
	/// </summary>
	public class UserScore
	{
		private string m_UDID;
		private string m_Name;
		private int m_IconIndex;
		private string m_Score;

		public string UDID
		{
			get { return m_UDID; }
			set { m_UDID = value; }
		}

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

		public string Score
		{
			get { return m_Score; }
			set { m_Score = value; }
		}
	}
}
