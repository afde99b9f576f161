namespace Garvibex
{
	/// <summary>
	/// The level index from which a function opens; the id is the UnLockFuncType value.
	/// </summary>
	public class UnLockFuncData : CSVData
	{
		#region member
		private int m_NeedLevelIndex;
		#endregion

		#region property
		public int NeedLevelIndex
		{
			get
			{
				return m_NeedLevelIndex;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_NeedLevelIndex = cu.GetInt;
			return true;
		}
	}
}
