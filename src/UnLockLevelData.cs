namespace Garvibex
{
	/// <summary>
	/// What opening the next scene of the world map costs: stars earned or coins; the id is the
	/// level id the scene starts with.
	/// </summary>
	public class UnLockLevelData : CSVData
	{
		#region member
		private LevelScene m_UnLockLevelScene;
		private int m_NeedStar;
		private int m_NeedCoin;
		#endregion

		#region property
		public LevelScene UnLockLevelScene
		{
			get
			{
				return m_UnLockLevelScene;
			}
		}

		public int NeedStar
		{
			get
			{
				return m_NeedStar;
			}
		}

		public int NeedCoin
		{
			get
			{
				return m_NeedCoin;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_UnLockLevelScene = ( LevelScene )cu.GetInt;
			m_NeedStar = cu.GetInt;
			m_NeedCoin = cu.GetInt;
			return true;
		}
	}
}
