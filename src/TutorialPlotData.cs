using System.Collections.Generic;
using Garvibex.PlotScene;

namespace Garvibex
{
	/// <summary>
	/// One line of a tutorial plot: the speaker's name, face and image, and the text.
	/// </summary>
	public class TutorialPlotData : CSVData
	{
		#region member
		private string m_PlotName;
		private string m_PlotFace;
		private string m_PlotImage;
		private string m_PlotString;
		private PlotMode m_Mode;
		private int m_Arg;
		private float m_Delay;
		private List< Coordinate > m_Coords;
		#endregion

		#region property
		public string PlotName
		{
			get
			{
				return m_PlotName;
			}
		}

		public string PlotFace
		{
			get
			{
				return m_PlotFace;
			}
		}

		public string PlotImage
		{
			get
			{
				return m_PlotImage;
			}
		}

		public string PlotString
		{
			get
			{
				return m_PlotString;
			}
		}
		// The step's kind, and its argument: the dialogue kind, the wait kind (a panel wait names
		// its panel in PlotString) or the function a step unlocks.
		public PlotMode Mode
		{
			get
			{
				return m_Mode;
			}
		}
		public int Arg
		{
			get
			{
				return m_Arg;
			}
		}
		public float Delay
		{
			get
			{
				return m_Delay;
			}
		}

		/// <summary>
		/// The cells of the move a step waits for; the board takes no other during the tutorial.
		/// </summary>
		public List< Coordinate > Coords
		{
			get
			{
				return m_Coords;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_PlotName = cu.GetString;
			m_PlotFace = cu.GetString;
			m_PlotImage = cu.GetString;
			m_PlotString = cu.GetString;
			m_Mode = ( PlotMode )cu.GetInt;
			m_Arg = cu.GetInt;
			m_Delay = cu.GetFloat;
			m_Coords = cu.GetCoordList;
			return true;
		}
	}
}
