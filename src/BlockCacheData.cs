namespace Garvibex
{
	/// <summary>
	/// Extra prefab and sprite preloaded with a block kind; the id is the block's id.
	/// </summary>
	public class BlockCacheData : CSVData
	{
		#region member
		private string m_CachePrefab;
		private string m_CacheSprite;
		#endregion

		#region property
		public string CachePrefab
		{
			get
			{
				return m_CachePrefab;
			}
		}

		public string CacheSprite
		{
			get
			{
				return m_CacheSprite;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_CachePrefab = cu.GetString;
			m_CacheSprite = cu.GetString;
			return true;
		}
	}
}
