using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// An image shown on the loading screen; ImagePos holds x and y, or is empty for the default
	/// place.
	/// </summary>
	public class TipImageData : CSVData
	{
		#region member
		private string m_ImageName;
		private List<int> m_ImagePos;
		#endregion

		#region property
		public string ImageName
		{
			get
			{
				return m_ImageName;
			}
		}

		public List<int> ImagePos
		{
			get
			{
				return m_ImagePos;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_ImageName = cu.GetString;
			m_ImagePos = cu.GetIntList;
			return true;
		}
	}
}
