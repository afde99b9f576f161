namespace Garvibex
{
	/// <summary>
	/// A board extra (belt piece) laid over a cell: its prefab.
	/// </summary>
	public class BlockExtraData : CSVData
	{
		#region member
		private string m_Prefab;
		#endregion

		#region property
		public string Prefab
		{
			get
			{
				return m_Prefab;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_Prefab = cu.GetString;
			return true;
		}
	}
}
