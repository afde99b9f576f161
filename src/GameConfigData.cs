/*
 * Holds the game's settings row. ParseCSV fills the fields through one CSVUtility cursor that
 * moves on with each Get. Because of that, the order of the reads in ParseCSV, not the order of
 * the fields, is the column order of the table. The properties only expose what parsing stored,
 * and nothing here changes the values afterwards.
 */
using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// The game's settings: one row without an id, read column by column (see
	/// BuildinGameConfigData).
	/// </summary>
	public class GameConfigData : CSVData
	{
		#region member
		private int m_ReplyEnergyTime;
		private int m_BuyEnergyCoin;
		/// <summary>
		/// Holds character ids indexed by portrait index. GameConfigDataManager.GetIconStr looks up
		/// the character at an index and takes its icon.
		/// </summary>
		private List<int> m_Portrait;
		private int m_CallOneStoreCost;
		private int m_CallTenStoreCost;
		private int m_FreeCallTime;
		private int m_DivinationCost;
		private int m_CallDivCardAgainCost;
		private int m_DivCardWeaponRP;
		private int m_DivCardEquipRP;
		private int m_DivCardCharRP;
		private int m_FinishLearnCost;
		private int m_LearnSixHourCost;
		private int m_LearnTwelveHourCost;
		private int m_LearnRandomItemSix;
		private int m_LearnRandomItemTwelve;
		/// <summary>
		/// This is the only float setting, and it is read with GetFloat.
		/// </summary>
		private float m_WorldTreeFruitQuickCompletePrice;
		private int m_HighLevelCanPlayTime;
		private int m_HighLevelBuyTimeCost;
		private int m_HighLevelCanBuyTime;
		private int m_SkillCostBlock;
		private int m_MingFruitCanGetTime;
		private int m_WantedBuyTimeCost;
		private int m_WantedCanPlayTime;
		private int m_WantedCanBuyTime;
		private List<int> m_SharedReward;
		private int m_WeekBattleCanPlayTime;
		private int m_WeekBattleCanBuyTime;
		private int m_WeekBattleBuyTimeCost;
		#endregion

		#region property
		public int ReplyEnergyTime
		{
			get
			{
				return m_ReplyEnergyTime;
			}
		}

		public int BuyEnergyCoin
		{
			get
			{
				return m_BuyEnergyCoin;
			}
		}

		/// <summary>
		/// Returns the stored list itself, so a caller that changes it changes the settings for
		/// every reader. SharedReward behaves the same way.
		/// </summary>
		public List<int> Portrait
		{
			get
			{
				return m_Portrait;
			}
		}

		public int CallOneStoreCost
		{
			get
			{
				return m_CallOneStoreCost;
			}
		}

		public int CallTenStoreCost
		{
			get
			{
				return m_CallTenStoreCost;
			}
		}

		public int FreeCallTime
		{
			get
			{
				return m_FreeCallTime;
			}
		}

		public int DivinationCost
		{
			get
			{
				return m_DivinationCost;
			}
		}

		public int CallDivCardAgainCost
		{
			get
			{
				return m_CallDivCardAgainCost;
			}
		}

		public int DivCardWeaponRP
		{
			get
			{
				return m_DivCardWeaponRP;
			}
		}

		public int DivCardEquipRP
		{
			get
			{
				return m_DivCardEquipRP;
			}
		}

		public int DivCardCharRP
		{
			get
			{
				return m_DivCardCharRP;
			}
		}

		public int FinishLearnCost
		{
			get
			{
				return m_FinishLearnCost;
			}
		}

		public int LearnSixHourCost
		{
			get
			{
				return m_LearnSixHourCost;
			}
		}

		public int LearnTwelveHourCost
		{
			get
			{
				return m_LearnTwelveHourCost;
			}
		}

		public int LearnRandomItemSix
		{
			get
			{
				return m_LearnRandomItemSix;
			}
		}

		public int LearnRandomItemTwelve
		{
			get
			{
				return m_LearnRandomItemTwelve;
			}
		}

		public float WorldTreeFruitQuickCompletePrice
		{
			get
			{
				return m_WorldTreeFruitQuickCompletePrice;
			}
		}

		public int HighLevelCanPlayTime
		{
			get
			{
				return m_HighLevelCanPlayTime;
			}
		}

		public int HighLevelBuyTimeCost
		{
			get
			{
				return m_HighLevelBuyTimeCost;
			}
		}

		public int HighLevelCanBuyTime
		{
			get
			{
				return m_HighLevelCanBuyTime;
			}
		}

		public int SkillCostBlock
		{
			get
			{
				return m_SkillCostBlock;
			}
		}

		public int MingFruitCanGetTime
		{
			get
			{
				return m_MingFruitCanGetTime;
			}
		}

		public int WantedBuyTimeCost
		{
			get
			{
				return m_WantedBuyTimeCost;
			}
		}

		public int WantedCanPlayTime
		{
			get
			{
				return m_WantedCanPlayTime;
			}
		}

		public int WantedCanBuyTime
		{
			get
			{
				return m_WantedCanBuyTime;
			}
		}

		public List<int> SharedReward
		{
			get
			{
				return m_SharedReward;
			}
		}

		public int WeekBattleCanPlayTime
		{
			get
			{
				return m_WeekBattleCanPlayTime;
			}
		}

		public int WeekBattleCanBuyTime
		{
			get
			{
				return m_WeekBattleCanBuyTime;
			}
		}

		public int WeekBattleBuyTimeCost
		{
			get
			{
				return m_WeekBattleBuyTimeCost;
			}
		}
		#endregion

		public override bool ParseCSV( string[] ItemData )
		{
			// The cursor starts at the first field of the row, and every Get below takes the next
			// value.
			CSVUtility cu = new CSVUtility( ItemData );
			m_ReplyEnergyTime = cu.GetInt;
			m_BuyEnergyCoin = cu.GetInt;
			// The portrait list is taken at this point in the row, between BuyEnergyCoin and
			// CallOneStoreCost.
			m_Portrait = cu.GetIntList;
			m_CallOneStoreCost = cu.GetInt;
			m_CallTenStoreCost = cu.GetInt;
			m_FreeCallTime = cu.GetInt;
			m_DivinationCost = cu.GetInt;
			m_CallDivCardAgainCost = cu.GetInt;
			// FinishLearnCost and the two Learn hour costs come before the three DivCard values in
			// the table, even though the fields are declared in another order.
			m_FinishLearnCost = cu.GetInt;
			m_LearnSixHourCost = cu.GetInt;
			m_LearnTwelveHourCost = cu.GetInt;
			m_DivCardWeaponRP = cu.GetInt;
			m_DivCardEquipRP = cu.GetInt;
			m_DivCardCharRP = cu.GetInt;
			// This column is read and thrown away to keep the later reads aligned. Removing the
			// read would shift every following setting by one column.
			_ = cu.GetString;
			m_HighLevelCanPlayTime = cu.GetInt;
			m_HighLevelBuyTimeCost = cu.GetInt;
			m_HighLevelCanBuyTime = cu.GetInt;
			m_SkillCostBlock = cu.GetInt;
			// These two columns are skipped the same way, between SkillCostBlock and
			// LearnRandomItemSix.
			_ = cu.GetString;
			_ = cu.GetString;
			m_LearnRandomItemSix = cu.GetInt;
			m_LearnRandomItemTwelve = cu.GetInt;
			m_MingFruitCanGetTime = cu.GetInt;
			m_WorldTreeFruitQuickCompletePrice = cu.GetFloat;
			// Two more columns are discarded here before the Wanted settings.
			_ = cu.GetString;
			_ = cu.GetString;
			m_WantedBuyTimeCost = cu.GetInt;
			m_WantedCanPlayTime = cu.GetInt;
			m_WantedCanBuyTime = cu.GetInt;
			m_SharedReward = cu.GetIntList;
			m_WeekBattleCanPlayTime = cu.GetInt;
			m_WeekBattleCanBuyTime = cu.GetInt;
			m_WeekBattleBuyTimeCost = cu.GetInt;
			// This always reports success. An exception thrown by a read is caught in
			// GameDataBase.LoadData, which drops the row and marks the table as not fully read.
			return true;
		}
	}
}
