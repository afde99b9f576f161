/*
 * Parses one row of the high-level reward table into two parallel lists, drops and their weights,
 * which HighLevelRewardDataManager reads to list drops or pick one.
 */
using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// What a high level can drop: "itemId"count"weight| triples (Star1Reward; the other star
	/// columns are empty).
	/// </summary>
	public class HighLevelRewardData : CSVData
	{
		#region member
		private int m_LevelId;
		private List<UserItemData> m_Rewards = new List<UserItemData>( );
		private List<int> m_Weights = new List<int>( );
		#endregion

		#region property
		public int LevelId
		{
			get
			{
				return m_LevelId;
			}
		}

		public List<UserItemData> Rewards
		{
			get
			{
				return m_Rewards;
			}
		}

		public List<int> Weights
		{
			get
			{
				return m_Weights;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_LevelId = cu.GetInt;
			// The column after the level id is read and discarded; the rewards come from the
			// column after it.
			_ = cu.GetString;
			foreach( string item in cu.GetString.Split( CSVUtility.ListSeparator ) )
			{
				string[] values = item.Split( CSVUtility.PairSeparator );
				// Entries without exactly three parts are skipped, so Rewards[i] and Weights[i]
				// stay paired; e.g. id 90001, count 5, weight 10 adds five of item 90001 with
				// weight 10.
				if( values.Length == 3 )
				{
					m_Rewards.Add( new UserItemData( CSVUtility.ToInt( values[ 0 ] ), CSVUtility.ToInt( values[ 1 ] ) ) );
					m_Weights.Add( CSVUtility.ToInt( values[ 2 ] ) );
				}
			}
			return true;
		}
	}
}
