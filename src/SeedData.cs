using Garvibex;

namespace Datas
{
	/// <summary>
	/// A seed of the world tree, from its item's Arg: the seed it levels up to, the seeds that
	/// takes, grow minutes, the fruit's icon and the fruit's reward ("itemId"count).
	/// </summary>
	public class SeedData
	{
		#region member
		private int m_CompoundItemId;
		private int m_NeedCount;
		private int m_GrowTime;
		private string m_FruitIcon;
		private UserItemData m_FruitRewardItem;
		#endregion

		public SeedData( string[] args )
		{
			m_CompoundItemId = CSVUtility.ToInt( args[ 0 ] );
			m_NeedCount = CSVUtility.ToInt( args[ 1 ] );
			m_GrowTime = CSVUtility.ToInt( args[ 2 ] );
			m_FruitIcon = args[ 3 ];
			m_FruitRewardItem = new UserItemData( CSVUtility.ToInt( args[ 4 ] ), CSVUtility.ToInt( args[ 5 ] ) );
		}

		#region property
		public int CompoundItemId
		{
			get
			{
				return m_CompoundItemId;
			}
		}

		public int NeedCount
		{
			get
			{
				return m_NeedCount;
			}
		}

		public int GrowTime
		{
			get
			{
				return m_GrowTime;
			}
		}

		public string FruitIcon
		{
			get
			{
				return m_FruitIcon;
			}
		}

		public UserItemData FruitRewardItem
		{
			get
			{
				return m_FruitRewardItem;
			}
		}
		#endregion
	}
}
