using System.Collections.Generic;
using System.Globalization;

namespace Garvibex
{
	/// <summary>
	/// A block type the hero can learn: its cost, the level index it opens at and the hours each of
	/// its ten steps takes.
	/// </summary>
	public class HeroLvUpData : CSVData
	{
		#region member
		private LearnBlockType m_LearnBlockType;
		private int m_NeedCash;
		private int m_NeedLevel;
		private List<float> m_NeedHour;
		#endregion

		#region property
		public LearnBlockType LearnBlockType
		{
			get
			{
				return m_LearnBlockType;
			}
		}

		public int NeedCash
		{
			get
			{
				return m_NeedCash;
			}
		}

		public int NeedLevel
		{
			get
			{
				return m_NeedLevel;
			}
		}

		public List<float> NeedHour
		{
			get
			{
				return m_NeedHour;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_LearnBlockType = ( LearnBlockType )cu.GetInt;
			m_NeedCash = cu.GetInt;
			m_NeedLevel = cu.GetInt;
			m_NeedHour = FloatList( cu.GetString );
			return true;
		}

		static List<float> FloatList( string text )
		{
			List<float> list = new List<float>( );
			foreach( string item in text.Split( CSVUtility.ListSeparator ) )
			{
				list.Add( float.Parse( item, CultureInfo.InvariantCulture ) );
			}
			return list;
		}
	}
}
