namespace Garvibex
{
	/// <summary>
	/// A board extra (belt piece) laid over a cell: its prefab.
	/// </summary>
	public class BlockExtraData : CSVData
	{
		#region member
		private string m_Prefab;
		private Direction m_Direction;
		#endregion

		#region property
		public string Prefab
		{
			get
			{
				return m_Prefab;
			}
		}

		/// <summary>
		/// The way a belt piece carries its block.
		/// </summary>
		public Direction Direction
		{
			get
			{
				return m_Direction;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_Prefab = cu.GetString;
			m_Direction = ( Direction )cu.GetInt;
			return true;
		}
	}
}
