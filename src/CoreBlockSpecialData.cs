/*
 * Holds a special block's ID, description, name and score, read from one CSV row in that column
 * order. Of the values parsed here, only the name and the score have properties; ParseCSV always
 * returns true.
 */
namespace Garvibex
{
	public class CoreBlockSpecialData:CSVData
	{
		public CoreBlockSpecialData( )
		{
		}

		//member
		private string m_description;
		private string m_name;
		private int m_score;
		
		//member func
		public string Name
		{
			get
			{
				return m_name;
			}
		}


        public int Score
        {
            get
            {
                return m_score;
            }
        }
        
		public override bool ParseCSV( string[] ItemData )
		{
			bool result = true;
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_description = cu.GetString;
			m_name = cu.GetString;
            m_score = cu.GetInt;
			return result;
		}
	}
}
