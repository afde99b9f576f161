namespace Garvibex
{
	/// <summary>
	/// The avatar prefab worn for an equipment item; the id is the item's id.
	/// </summary>
	public class AvatarItemData : CSVData
	{
		#region member
		private string m_ItemObjectName;
		#endregion

		#region property
		public string ItemObjectName
		{
			get
			{
				return m_ItemObjectName;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_ItemObjectName = cu.GetString;
			return true;
		}
	}
}
