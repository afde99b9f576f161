/*
 * Loads every data table and then calls GameManager.InitGameDataCallBack. Tables with built-in
 * text go straight to their manager's LoadData through LoadText. The rest are fetched by LoadFile
 * as TextAssets from Resources, then passed through the same LoadText. Each load only logs its own
 * failure, so the sequence carries on and the callback runs even when tables failed.
 */
using System;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
	/// <summary>
	/// Loads the data tables: the string table first for the start screen, then every table, the
	/// built-in ones from BuildinAllData and the others from Resources/Data/&lt;name&gt;. A table
	/// that is missing or has bad rows is reported and the others still load.
	/// </summary>
	public class GameDataManager : Singleton<GameDataManager>
	{
		/// <summary>
		/// This prefix is joined to the table name, so "Item" is loaded from Resources as
		/// "Data/Item". Resources paths carry no file extension.
		/// </summary>
		const string DataPath = "Data/";

		public void PreInitStringData( )
		{
			// The string table is loaded from Resources like the other file tables. The start
			// screen can call this on its own, before Init.
			LoadFile( "String", StringDataManager.Instance.LoadData );
		}

		/// <summary>
		/// Loads every table in the order their rows look each other up, then hands on to
		/// GameManager.
		/// </summary>
		public void Init( )
		{
			// Init calls this again, so the string table is read a second time even if the start
			// screen already loaded it.
			PreInitStringData( );
			// Built-in text goes straight to LoadText without any Resources lookup, and the name
			// is used only in the error message.
			LoadText( "Eliminate", new BuildinEliminateData( ).EliminateData, EliminateDataManager.Instance.LoadData );
			LoadText( "Explode", new BuildinExplodeData( ).ExplodeData, ExplodeDataManager.Instance.LoadData );
			LoadText( "DailyTask", new BuildinDailyTaskData( ).DailyTaskData, DailyTaskDataManager.Instance.LoadData );
			LoadText( "HeroLvUp", new BuildinHeroLvUpData( ).HeroLvUpData, HeroLvUpDataManager.Instance.LoadData );
			LoadText( "HighLevelReward", new BuildinHighLevelRewardData( ).HighLevelRewardData, HighLevelRewardDataManager.Instance.LoadData );
			LoadText( "GameConfig", new BuildinGameConfigData( ).GameConfigData, GameConfigDataManager.Instance.LoadData );
			LoadText( "EnergyLv", new BuildinEnergyLvData( ).EnergyLvData, EnergyLvDataManager.Instance.LoadData );
			LoadText( "IAP", new BuildinIAPData( ).IAPData, IAPDataManager.Instance.LoadData );
			LoadText( "FirCallOne", new BuildinFirCallOneData( ).FirCallOneData, FirCallOneDataManager.Instance.LoadData );
			LoadText( "FirCallTen", new BuildinFirCallTenData( ).FirCallTenData, FirCallTenDataManager.Instance.LoadData );
			LoadText( "Divination", new BuildinDivinationData( ).DivinationData, DivinationDataManager.Instance.LoadData );

			LoadFile( "Match", MatchDataManager.Instance.LoadData );
			LoadFile( "Move", MoveDataManager.Instance.LoadData );
			LoadFile( "Turn", TurnDataManager.Instance.LoadData );
			LoadFile( "BlockTrigger", BlockTriggerDataManager.Instance.LoadData );
			LoadFile( "BlockTarget", BlockTargetDataManager.Instance.LoadData );
			LoadFile( "BlockSpecial", BlockSpecialDataManager.Instance.LoadData );
			LoadFile( "BlockSkill", BlockSkillDataManager.Instance.LoadData );
			LoadFile( "BlockObstacle", BlockObstacleDataManager.Instance.LoadData );
			LoadFile( "Transporter", TransporterDataManager.Instance.LoadData );
			LoadFile( "AutoMove", AutoMoveDataManager.Instance.LoadData );
			LoadFile( "BlockEffect", BlockEffectDataManager.Instance.LoadData );
			LoadFile( "PanBlock", PanBlockDataManager.Instance.LoadData );
			LoadFile( "BlockInstance", BlockInstanceDataManager.Instance.LoadData );
			LoadFile( "BlockBuff", BlockBuffDataManager.Instance.LoadData );
			LoadFile( "BlockCache", BlockCacheDataManager.Instance.LoadData );
			LoadFile( "BlockExtra", BlockExtraDataManager.Instance.LoadData );

			LoadFile( "Item", ItemDataManager.Instance.LoadData );
			LoadFile( "Character", CharacterDataManager.Instance.LoadData );
			LoadFile( "CharModel", CharModelDataManager.Instance.LoadData );
			LoadFile( "Skill", SkillDataManager.Instance.LoadData );
			LoadFile( "Particle", ParticleDataManager.Instance.LoadData );
			LoadFile( "AvatarItem", AvatarItemDataManager.Instance.LoadData );
			LoadFile( "Wanted", WantedDataManager.Instance.LoadData );
			LoadFile( "WeekBattle", WeekBattleDataManager.Instance.LoadData );
			LoadFile( "Level", LevelDataManager.Instance.LoadData );
			LoadFile( "LevelPan", LevelPanDataManager.Instance.LoadData );
			LoadFile( "LevelScene", LevelSceneDataManager.Instance.LoadData );
			LoadFile( "LevelCache", LevelCacheDataManager.Instance.LoadData );
			LoadFile( "UnLockLevel", UnLockLevelDataManager.Instance.LoadData );
			LoadFile( "UnLockFunc", UnLockFuncDataManager.Instance.LoadData );
			LoadFile( "StarQuest", StarQuestDataManager.Instance.LoadData );
			LoadFile( "Active", ActiveDataManager.Instance.LoadData );
			LoadFile( "StoreCoin", StoreCoinDataManager.Instance.LoadData );
			LoadFile( "StoreItem", StoreItemDataManager.Instance.LoadData );
			LoadFile( "StoreCash", StoreCashDataManager.Instance.LoadData );
			LoadFile( "SevenDayReward", SevenDayRewardDataManager.Instance.LoadData );
			LoadFile( "CharReward", CharRewardDataManager.Instance.LoadData );
			LoadFile( "LotteryDraw", LotteryDrawDataManager.Instance.LoadData );
			LoadFile( "SpeLottery", SpeLotteryDataManager.Instance.LoadData );
			LoadFile( "Tutorial", TutorialDataManager.Instance.LoadData );
			LoadFile( "TutorialPlot", TutorialPlotDataManager.Instance.LoadData );
			LoadFile( "TipText", TipTextDataManager.Instance.LoadData );
			LoadFile( "TipImage", TipImageDataManager.Instance.LoadData );

			// This call is reached whether or not the tables above loaded fully.
			Singleton<GameManager>.Instance.InitGameDataCallBack( );
		}

		/// <summary>
		/// The table an id belongs to, from its first two digits: 14 for blocks, 16 for board tiles.
		/// </summary>
		public int GetHead( int id )
		{
			// The head is found by integer division. For example, 140023 / 10000 = 14 and 160005 /
			// 10000 = 16. Only six-digit ids give two digits: 1400230 gives 140.
			return id / 10000;
		}

		void LoadFile( string name, Func<string, bool> load )
		{
			// Resources.Load returns null when no asset exists at that path. That case is logged,
			// and the manager's table is left as it was.
			TextAsset asset = Resources.Load<TextAsset>( DataPath + name );
			if( asset == null )
			{
				GameDebug.LogError( "data table " + name + " is missing" );
				return;
			}
			LoadText( name, asset.text, load );
		}

		void LoadText( string name, string text, Func<string, bool> load )
		{
			// The loader returns false for empty text or for any row it could not read. For
			// GameDataBase tables, the rows that did parse are still kept.
			if( !load( text ) )
			{
				GameDebug.LogError( "data table " + name + " has rows that could not be read" );
			}
		}
	}
}
