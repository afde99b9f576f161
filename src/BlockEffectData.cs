using System;
using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// The effects a block plays when it is cleared: clear effect names, explode effect and how
	/// long the clear takes.
	/// </summary>
	public class BlockEffectData : CSVData
	{
		#region member
		private List<string> m_EliNames = new List<string>( );
		private string m_ExplodeName = string.Empty;
		private float m_EliTime;
		#endregion

		#region property
		public List<string> EliNames
		{
			get
			{
				return m_EliNames;
			}
		}

		public string ExplodeName
		{
			get
			{
				return m_ExplodeName;
			}
		}

		public float EliTime
		{
			get
			{
				return m_EliTime;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_EliNames = new List<string>( cu.GetString.Split( new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries ) );
			m_ExplodeName = cu.GetString;
			m_EliTime = cu.GetFloat;
			return true;
		}

		public void CopyDataFrom( BlockEffectData data )
		{
			m_Id = data.Id;
			m_EliNames = data.EliNames;
			m_ExplodeName = data.ExplodeName;
			m_EliTime = data.EliTime;
		}
	}
}
