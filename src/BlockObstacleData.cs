/*
 * Reads an obstacle's ID and description from the first two columns of a CSV row, in that order;
 * ParseCSV always returns true.
 */
namespace Garvibex
{
	public class BlockObstacleData : CSVData
	{
		public BlockObstacleData( )
		{
		}
		//member
		private string m_description;

		//member function
		
		public string Description
		{
			get
			{
				return m_description;
			}
		}
		public override bool ParseCSV( string[] ItemData )
		{
			bool result = true;
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_description = cu.GetString;
			return result;
		}
	}
}
