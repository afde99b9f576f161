namespace Garvibex
{
	/// <summary>
	/// A scene of the world map: its name; the id is the LevelScene value.
	/// </summary>
	public class LevelSceneData : CSVData
	{
		#region member
		private string m_SceneName;
		#endregion

		#region property
		public string SceneName
		{
			get
			{
				return m_SceneName;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_SceneName = cu.GetString;
			return true;
		}
	}
}
