namespace Garvibex
{
	/// <summary>
	/// A character model: its prefab name and how long its attack animation runs.
	/// </summary>
	public class CharModelData : CSVData
	{
		#region member
		private string m_ModelName;
		private float m_AttackTime;
		#endregion

		#region property
		public string ModelName
		{
			get
			{
				return m_ModelName;
			}
		}

		public float AttackTime
		{
			get
			{
				return m_AttackTime;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_ModelName = cu.GetString;
			m_AttackTime = cu.GetFloat;
			return true;
		}
	}
}
