namespace Garvibex
{
	/// <summary>
	/// A cash offer of the store.
	/// </summary>
	public class StoreCashData : CSVData
	{
		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			return true;
		}
	}
}
