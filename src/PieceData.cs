namespace Garvibex
{
	/// <summary>
	/// A piece, from its item's Arg: the item NeedCount pieces and NeedCash make, and how many
	/// pieces a second copy of that item turns into.
	/// </summary>
	public class PieceData
	{
		#region member
		private int m_CompoundItemId;
		private int m_NeedCount;
		private int m_NeedCash;
		private int m_ToPieceCount;
		#endregion

		public PieceData( ItemData item )
		{
			m_CompoundItemId = item.GetArg( 0 );
			m_NeedCount = item.GetArg( 1 );
			m_NeedCash = item.GetArg( 2 );
			m_ToPieceCount = item.GetArg( 3 );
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

		public int NeedCash
		{
			get
			{
				return m_NeedCash;
			}
		}

		public int ToPieceCount
		{
			get
			{
				return m_ToPieceCount;
			}
		}
		#endregion
	}
}
