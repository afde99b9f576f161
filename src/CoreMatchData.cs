/*
 * Holds a match flag and a match type parsed from CSV.
 */
namespace Garvibex
{
	public class CoreMatchData : CSVData
	{
		public CoreMatchData( )
		{
		}

		//member
		private bool m_match;
		private MatchType m_matchType;

		//member func
		public bool Match
		{
			get
			{
				return m_match;
			}
		}

		public MatchType MatchType
		{
			get
			{
				return m_matchType;
			}
		}
		public override bool ParseCSV( string[] ItemData )
		{
			bool result = true;
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_match = cu.GetBool;
			m_matchType = ( MatchType )cu.GetInt;
			return result;
		}

		public void CopyDataFrom( CoreMatchData data )
		{
			m_Id = data.Id;
			m_match = data.Match;
			// An Invalid source type leaves this record's type as it was, while the match flag is
			// always overwritten.
			if ( data.MatchType != Garvibex.MatchType.Invalid )
			{
				m_matchType = data.MatchType;
			}
		}
	}	
}
