using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// The steps of every tutorial plot; a tutorial's steps are the rows whose id divided by 100
	/// is the tutorial's id, in id order.
	/// </summary>
	public class TutorialPlotDataManager : GameDataBase< TutorialPlotData >
	{
		private TutorialPlotDataManager( )
		{
		}
		private static TutorialPlotDataManager m_Instance = new TutorialPlotDataManager( );
		public static TutorialPlotDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		public List< TutorialPlotData > GetPlotSteps( int tutorialId )
		{
			List< TutorialPlotData > steps = GetAllData( ).FindAll( d => d.Id / 100 == tutorialId );
			steps.Sort( ( a, b ) => a.Id.CompareTo( b.Id ) );
			return steps;
		}
	}
}
