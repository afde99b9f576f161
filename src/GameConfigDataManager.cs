using System.Collections.Generic;

namespace Garvibex
{
	/// <summary>
	/// The game's settings (the one row of GameConfigData).
	/// </summary>
	public class GameConfigDataManager : GameDataBase< GameConfigData >
	{
		private GameConfigDataManager( )
		{
		}
		private static GameConfigDataManager m_Instance = new GameConfigDataManager( );
		public static GameConfigDataManager Instance
		{
			get
			{
				return m_Instance;
			}
		}

		GameConfigData Config
		{
			get
			{
				return GetSafeData( 0 );
			}
		}

		/// <summary>
		/// Seconds for one energy to come back.
		/// </summary>
		public int ReplyEnergyTime
		{
			get
			{
				return Config.ReplyEnergyTime;
			}
		}

		/// <summary>
		/// Coins for one energy bought.
		/// </summary>
		public int BuyEnergyCoin
		{
			get
			{
				return Config.BuyEnergyCoin;
			}
		}

		public int CallOneStoreCost
		{
			get
			{
				return Config.CallOneStoreCost;
			}
		}

		public int CallTenStoreCost
		{
			get
			{
				return Config.CallTenStoreCost;
			}
		}

		/// <summary>
		/// Hours between free draws.
		/// </summary>
		public int FreeCallTime
		{
			get
			{
				return Config.FreeCallTime;
			}
		}

		public int DivinationCost
		{
			get
			{
				return Config.DivinationCost;
			}
		}

		public int CallDivCardAgainCost
		{
			get
			{
				return Config.CallDivCardAgainCost;
			}
		}

		public int DivCardWeaponRP
		{
			get
			{
				return Config.DivCardWeaponRP;
			}
		}

		public int DivCardEquipRP
		{
			get
			{
				return Config.DivCardEquipRP;
			}
		}

		public int DivCardCharRP
		{
			get
			{
				return Config.DivCardCharRP;
			}
		}

		public int FinishLearnCost
		{
			get
			{
				return Config.FinishLearnCost;
			}
		}

		public int LearnSixHourCost
		{
			get
			{
				return Config.LearnSixHourCost;
			}
		}

		public int LearnTwelveHourCost
		{
			get
			{
				return Config.LearnTwelveHourCost;
			}
		}

		public int LearnRandomItemSix
		{
			get
			{
				return Config.LearnRandomItemSix;
			}
		}

		public int LearnRandomItemTwelve
		{
			get
			{
				return Config.LearnRandomItemTwelve;
			}
		}

		public float WorldTreeFruitQuickCompletePrice
		{
			get
			{
				return Config.WorldTreeFruitQuickCompletePrice;
			}
		}

		public int HighLevelCanPlayTime
		{
			get
			{
				return Config.HighLevelCanPlayTime;
			}
		}

		public int HighLevelBuyTimeCost
		{
			get
			{
				return Config.HighLevelBuyTimeCost;
			}
		}

		public int HighLevelCanBuyTime
		{
			get
			{
				return Config.HighLevelCanBuyTime;
			}
		}

		public int SkillCostBlock
		{
			get
			{
				return Config.SkillCostBlock;
			}
		}

		/// <summary>
		/// Ming fruits that can be picked a day.
		/// </summary>
		public int MingFruitCanGetTime
		{
			get
			{
				return Config.MingFruitCanGetTime;
			}
		}

		public int WantedCanPlayTime
		{
			get
			{
				return Config.WantedCanPlayTime;
			}
		}

		public int WantedCanBuyTime
		{
			get
			{
				return Config.WantedCanBuyTime;
			}
		}

		public int WantedBuyTimeCost
		{
			get
			{
				return Config.WantedBuyTimeCost;
			}
		}

		/// <summary>
		/// The coin of each rewarded share of a day, in order.
		/// </summary>
		public List<int> SharedReward
		{
			get
			{
				return Config.SharedReward;
			}
		}

		public int WeekBattleCanPlayTime
		{
			get
			{
				return Config.WeekBattleCanPlayTime;
			}
		}

		public int WeekBattleCanBuyTime
		{
			get
			{
				return Config.WeekBattleCanBuyTime;
			}
		}

		public int WeekBattleBuyTimeCost
		{
			get
			{
				return Config.WeekBattleBuyTimeCost;
			}
		}

		/// <summary>
		/// The icon of portrait index: the icon of that Portrait character; an index out of range
		/// takes the first.
		/// </summary>
		public string GetIconStr( int index )
		{
			List<int> portrait = Config.Portrait;
			if( portrait == null || portrait.Count == 0 )
			{
				return string.Empty;
			}
			if( index < 0 || index >= portrait.Count )
			{
				index = 0;
			}
			return CharacterDataManager.Instance.GetSafeData( portrait[ index ] ).Icon;
		}
	}
}
