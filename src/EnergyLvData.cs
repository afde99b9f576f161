namespace Garvibex
{
	/// <summary>
	/// A level of the energy cap: the cap, how it is unlocked (coins, level index or a purchase)
	/// and the product that buys it.
	/// </summary>
	public class EnergyLvData : CSVData
	{
		#region member
		private int m_MaxEnergy;
		private UnLockEnergyLvType m_UnLockType;
		private int m_UnLockValue;
		private string m_RMBProductId;
		#endregion

		#region property
		public int MaxEnergy
		{
			get
			{
				return m_MaxEnergy;
			}
		}

		public UnLockEnergyLvType UnLockType
		{
			get
			{
				return m_UnLockType;
			}
		}

		public int UnLockValue
		{
			get
			{
				return m_UnLockValue;
			}
		}

		public string RMBProductId
		{
			get
			{
				return m_RMBProductId;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			CSVUtility cu = new CSVUtility( ItemData );
			m_Id = cu.GetInt;
			m_MaxEnergy = cu.GetInt;
			m_UnLockType = ( UnLockEnergyLvType )cu.GetInt;
			m_UnLockValue = cu.GetInt;
			m_RMBProductId = cu.GetString;
			return true;
		}
	}
}
