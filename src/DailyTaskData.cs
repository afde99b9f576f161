using Garvibex.UI;

namespace Garvibex
{
	/// <summary>
	/// A daily task: its kind, the count to reach, the reward; TaskDes is the text of its string
	/// id.
	/// </summary>
	public class DailyTaskData : CSVData
	{
		#region member
		private DailyTaskType m_TaskType;
		private int m_DesId;
		private int m_NeedCount;
		private UserItemData m_Reward;
		#endregion

		#region property
		public DailyTaskType TaskType
		{
			get
			{
				return m_TaskType;
			}
		}

		public int NeedCount
		{
			get
			{
				return m_NeedCount;
			}
		}

		public UserItemData Reward
		{
			get
			{
				return m_Reward;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_TaskType = ( DailyTaskType )cu.GetInt;
			m_DesId = cu.GetInt;
			m_NeedCount = cu.GetInt;
			m_Reward = ItemDataManager.ParseItem( cu.GetString );
			return true;
		}

		public string TaskDes
		{
			get
			{
				return StringDataManager.Instance.GetString( m_DesId );
			}
		}
	}
}
