using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// An item a draw can give: count, and its weight by level index as "level"weight| pairs (the
	/// last pair whose level is reached counts).
	/// </summary>
	public class LotteryItemData : CSVData
	{
		#region member
		private int m_ItemId;
		private int m_Count;
		private List<int> m_Levels = new List<int>( );
		private List<int> m_Weights = new List<int>( );
		#endregion

		#region property
		public int ItemId
		{
			get
			{
				return m_ItemId;
			}
		}

		public int Count
		{
			get
			{
				return m_Count;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_ItemId = cu.GetInt;
			m_Count = cu.GetInt;
			foreach( string pair in cu.GetString.Split( CSVUtility.ListSeparator ) )
			{
				string[] values = pair.Split( CSVUtility.PairSeparator );
				if( values.Length == 2 )
				{
					m_Levels.Add( CSVUtility.ToInt( values[ 0 ] ) );
					m_Weights.Add( CSVUtility.ToInt( values[ 1 ] ) );
				}
			}
			return true;
		}

		public int GetWeight( int levelIndex )
		{
			int weight = 0;
			for( int i = 0; i < m_Levels.Count; i++ )
			{
				if( levelIndex >= m_Levels[ i ] )
				{
					weight = m_Weights[ i ];
				}
			}
			return weight;
		}
	}
}
