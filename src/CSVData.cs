namespace Garvibex
{
	/// <summary>
	/// One row of a data table; each row class reads its own fields in ParseCSV.
	/// </summary>
	public class CSVData
	{
		protected int m_Id;

		public int Id
		{
			get
			{
				return m_Id;
			}
		}

		public virtual bool ParseCSV( string[] ItemData )
		{
			return false;
		}
	}
}
