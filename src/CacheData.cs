namespace Garvibex
{
	/// <summary>
	/// A prefab to preload and how many instances of it.
	/// </summary>
	public class CacheData
	{
		#region member
		private string m_Cache;
		private int m_Count;
		#endregion

		#region property
		public string Cache
		{
			get
			{
				return m_Cache;
			}
			set
			{
				m_Cache = value;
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
