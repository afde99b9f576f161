namespace Garvibex
{
	/// <summary>
	/// A block's own-movement row, shared by the block kinds that name it.
	/// </summary>
	public class CoreAutoMoveData : CSVData
	{
		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			return true;
		}

		public void CopyDataFrom( CoreAutoMoveData data )
		{
			m_Id = data.Id;
		}
	}
}
