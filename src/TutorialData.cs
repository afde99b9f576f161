using PelviRio;

namespace Garvibex
{
	/// <summary>
	/// A tutorial: where it starts (a start type with the level id: a battle's level, or the
	/// World's level index) and the plot prefab it plays; the id is the TutorialType value.
	/// </summary>
	public class TutorialData : CSVData
	{
		#region member
		private TutorialStartType m_StartType;
		private int m_LevelId;
		private string m_PlotName;
		#endregion

		#region property
		public TutorialStartType StartType
		{
			get
			{
				return m_StartType;
			}
		}

		public int LevelId
		{
			get
			{
				return m_LevelId;
			}
		}

		public string PlotName
		{
			get
			{
				return m_PlotName;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_StartType = ( TutorialStartType )cu.GetInt;
			m_LevelId = cu.GetInt;
			m_PlotName = cu.GetString;
			return true;
		}

		public void SetTutorialData( int id, string plotName )
		{
			m_Id = id;
			m_PlotName = plotName;
		}
	}
}
