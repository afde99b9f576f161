namespace Garvibex
{
	/// <summary>
	/// A gift box offer of the store.
	/// </summary>
	public class StoreGiftBoxData : CSVData
	{
		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			return true;
		}
	}
}
