/*
 * Looks up energy-cap levels through one shared instance, and can find a level by the product id
 * that buys it.
 */
namespace Garvibex
{
	/// <summary>
	/// The levels of the energy cap.
	/// </summary>
	public class EnergyLvDataManager : GameDataBase< EnergyLvData >
	{
		private EnergyLvDataManager( )
		{
		}
		private static EnergyLvDataManager m_Instance = new EnergyLvDataManager( );
		public static EnergyLvDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// Scans every row and returns one whose RMBProductId equals productName, or null if none
		/// does.
		/// </summary>
		public EnergyLvData GetLvDataByProductName( string productName )
		{
			foreach( EnergyLvData data in m_DataList.Values )
			{
				if( data.RMBProductId == productName )
				{
					return data;
				}
			}
			return null;
		}
	}
}
