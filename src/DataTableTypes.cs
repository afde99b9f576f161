namespace Garvibex
{
	/// <summary>
	/// Item kinds (the ItemType column of the item table).
	/// </summary>
	public enum ItemType
	{
		None = 0,
		Coin = 1,
		Cash = 2,
		Energy = 3,
		DivinationCash = 4,
		Character = 5,
		Equipment = 6,
		Weapon = 7,
		Piece = 8,
		GiftBox = 9,
		BattleItem = 10,
		EnergyItem = 11,
		RandomItem = 12,
		Seed = 13,
	}

	public enum LevelType
	{
		Normal = 1,
		High = 2,
		Wanted = 3,
		WeekBattle = 4,
	}

	public enum LimitType
	{
		None = 0,
		move = 1,
		time = 2,
	}

	/// <summary>
	/// The scenes of the world map, in map order.
	/// </summary>
	public enum LevelScene
	{
		Null = 0,
		Scene1 = 1,
		Scene2 = 2,
		Scene3 = 3,
	}

	public enum UnLockFuncType
	{
		LvUp = 1,
		CharStore = 2,
		Wanted = 3,
		WeekBattle = 4,
	}

	public enum UnLockEnergyLvType
	{
		Coin = 1,
		Level = 2,
		RMB = 3,
	}

	/// <summary>
	/// The type column of the IAP table.
	/// </summary>
	public enum IAPType
	{
		StoreCoin = 1,
		EnergyLvUp = 2,
		OneRMB = 3,
		SixRMB = 4,
	}

	/// <summary>
	/// The carrier the SDK reports for the SIM card.
	/// </summary>
	public enum SimType
	{
		chinamobile = 1,
		chinaunicom = 2,
		chinatele = 3,
	}

	public enum StoreCoinGiftType
	{
		None = 0,
		Coin = 1,
		UnLimitEnergyTime = 2,
	}

	/// <summary>
	/// A level target's kind: the id of the block, buff or big block to collect.
	/// </summary>
	public enum CollectType
	{
		None = 0,
		Bear_TwoFour = 200003,
	}

	/// <summary>
	/// The block colours the hero can learn (the HeroLvUp table's LearnNewBlockType); each has
	/// the BlockType of the same name and id.
	/// </summary>
	public enum LearnBlockType
	{
		None = 0,
		Warrior = 140001,
		Sniper = 140002,
		Wizard = 140003,
		Healer = 140004,
		Supporter = 140005,
		Assassin = 140006,
	}
}
