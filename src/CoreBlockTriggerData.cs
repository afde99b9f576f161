/*
 * Stores which trigger kinds a block forbids and which it lets pass. Each is read from the CSV as
 * an integer and cast to BlockTriggerType after the ID and description columns.
 */
namespace Garvibex
{
	public class CoreBlockTriggerData : CSVData
	{
		public CoreBlockTriggerData( )
		{
		}
		
		//member
		private string m_description;
		private BlockTriggerType m_forbidden;
		private BlockTriggerType m_pass;
		
		//member func
		public BlockTriggerType Forbidden
		{
			get
			{
				return m_forbidden;
			}
		}

		public BlockTriggerType Pass
		{
			get
			{
				return m_pass;
			}
		}
		public override bool ParseCSV( string[] ItemData )
		{
			bool result = true;
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_description = cu.GetString;
			m_forbidden = ( BlockTriggerType )cu.GetInt;
			m_pass = ( BlockTriggerType )cu.GetInt;
			return result;
		}

		/// <summary>
		/// Copies the ID and both trigger values; the description is left as it was.
		/// </summary>
		public void CopyDataFrom( CoreBlockTriggerData data )
		{
			m_Id = data.Id;
			m_forbidden = data.Forbidden;
			m_pass = data.Pass;
		}
	}	
}
