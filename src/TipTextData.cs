namespace Garvibex
{
	/// <summary>
	/// A tip shown on the loading screen.
	/// </summary>
	public class TipTextData : CSVData
	{
		#region member
		private string m_Text;
		#endregion

		#region property
		public string Text
		{
			get
			{
				return m_Text;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_Text = cu.GetString;
			return true;
		}
	}
}
