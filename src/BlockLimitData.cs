namespace Garvibex
{
	/// <summary>
	/// A limit of a level's targets: a kind and how many are left.
	/// </summary>
	public class BlockLimitData
	{
		#region member
		private CollectType m_Type;
		private int m_Count;
		#endregion

		public BlockLimitData( CollectType type, int count )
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
			set
			{
				m_Count = value;
			}
		}
		#endregion
	}
}
