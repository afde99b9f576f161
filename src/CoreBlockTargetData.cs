/*
 * Parses a target row into an ID, a description and a list of matched IDs, read in that order.
 * MatchIDs returns the parsed list itself, so a caller that modifies it changes the stored record.
 */
using System.Collections.Generic;

namespace Garvibex
{
	public class CoreBlockTargetData : CSVData
	{
		public CoreBlockTargetData( ){}

		//member
		private string m_description;
        private List<int> m_matchedIds;

		//member func
        public List<int> MatchIDs
        {
            get
            {
                return m_matchedIds;
            }
        }

		public override bool ParseCSV( string[] ItemData )
		{
			bool result = true;
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_description = cu.GetString;
			m_matchedIds = cu.GetIntList; 
			return result;
		}
	}
}
