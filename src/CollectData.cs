namespace Garvibex
{
	/// <summary>
	/// A level target: how many of a kind to collect.
	/// </summary>
	public class CollectData
	{
		#region member
		private CollectType m_Type;
		private int m_Count;
		#endregion

		public CollectData( CollectType type, int count )
		{
			m_Type = type;
			m_Count = count;
		}

		#region property
		public CollectType Type
		{
			get
			{
				return m_Type;
			}
		}

		public int Count
		{
			get
			{
				return m_Count;
			}
		}
		#endregion
	}
}
