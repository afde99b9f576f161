/*
 * Enumerations and one comparer shared by the UI code: red-dot kinds and their display,
 * string-table and tutorial ids, event, store, notice, task, sign and equipment kinds, and
 * activation-code results. Where values are explicit they act as ids or indices, so renumbering a
 * member changes what it refers to.
 */
using System.Collections.Generic;

namespace Garvibex.UI
{
    /// <summary>
    /// Red-dot (new mark) kinds; GameUIManager registers one rule per value.
    /// </summary>
    public enum NewMaskType
    {
        /// <summary>
        /// The values are implicit, 0 to 18 in declaration order, so inserting a member shifts the
        /// number of every member after it.
        /// </summary>
        CharLvUp,
        CharReward,
        CharStore,
        CompoundItem,
        DailyTask,
        DivCanCallCard,
        FreeCall,
        FriendNotice,
        NewEquip,
        OnBattle,
        SevenDayReward,
        Sign,
        Slot,
        SpeLoginReward,
        StarQuest,
        SystemNotice,
        WantedCanPlay,
        WeekBattleCanPlay,
        WorldTree,
    }

    public enum NewMaskShowType
    {
        /// <summary>
        /// NoMask is 0, so a RefreshNewMaskArg whose showType is never set reads as NoMask.
        /// </summary>
        NoMask,
        PointMask,
        FxMask,
    }

    public enum NewMaskItemType
    {
        Single,
        Multi,
    }

    /// <summary>
    /// Ids of the string table's rows (GameUtility.GetString).
    /// </summary>
    public enum StringType
    {
        /// <summary>
        /// None is 0 and is therefore the default of any StringType field.
        /// </summary>
        None = 0,
        ActiveClose = 1,
        ActiveComingSoon = 2,
        AddFriendTip = 3,
        AddMove_AddMoveTip = 4,
        AddMove_AddTimeTip = 5,
        AddMove_BetTip = 6,
        AddSelfTip = 7,
        AndroidReturn_ExitWorld = 8,
        Android_CheckOrderFail = 9,
        CallPreView_PanelTitle_CallStore = 10,
        CallPreView_PanelTitle_Divination = 11,
        CallStore_FreeTime_HadHour = 12,
        CallStore_FreeTime_NoHour = 13,
        CashNotEnough = 14,
        CheckTokenError = 15,
        CoinNotEnough = 16,
        Common_CallStore = 17,
        Common_Divination = 18,
        Common_Loading = 19,
        CompoundPiece_CharAskString = 20,
        CompoundPiece_PieceNotEnough = 21,
        Download = 22,
        ExitGameTip = 23,
        HighLevelTimeNotEnough = 24,
        HighLevel_NeedSweepItem = 25,
        HighLevel_NoBuyTime = 26,
        HighLevel_RandomRewardText = 27,
        InitLoginSDKFail = 28,
        ItemInfo_Collect = 29,
        ItemInfo_Compound = 30,
        LevelPanel_Title = 31,
        NeedNetWork = 32,
        NeedPassLevel = 33,
        NetLinkFail = 34,
        NewChar_HadTip = 35,
        NotHadUDID = 36,
        OneRMBBuy_HadBuy = 37,
        PackageItem_Tip_CanCompound = 38,
        PackageItem_Tip_CanSearch = 39,
        PackageItem_Tip_HadEquip = 40,
        PackageItem_Tip_HadPreView = 41,
        QuickGain_CannotPlay = 42,
        QuickGain_Go = 43,
        QuickGain_Level = 44,
        Rank_NoNetWork = 45,
        ResetLevelNoticeTip = 46,
        SkipTutorialTip = 47,
        Success = 48,
        SyncSocial_DownLoadTip = 49,
        SyncSocial_UpLoadTip = 50,
        SyncUserDataDeviceDif = 51,
        UnLimitEnergy_Text = 52,
        UnLimitEnergy_Title = 53,
        UnLockFuncCloseTip = 54,
        /// <summary>
        /// SlotPanel shows this row (55) when it refuses a play.
        /// </summary>
        UnOpen = 55,
        Upload = 56,
        Wanted_ExitTip = 57,
        Wanted_FirstReward = 58,
        Wanted_LockEnemyName = 59,
        Wanted_LockEnemyText = 60,
        Wanted_NewEnemyUnLockLevel = 61,
        Wanted_NormalReward = 62,
        Wanted_ResetTip = 63,
        Wanted_UnLockText = 64,
        Wanted_UnLockTitle = 65,
        WebChat_AddFriendSuccess = 66,
        WeekBattle_AddMoveTip = 67,
        WeekBattle_LeftDateTime = 68,
        WeekBattle_LeftStartTime = 69,
        WeekBattle_Num = 70,
        WeekBattle_ResetTip = 71,
    }

    /// <summary>
    /// Tutorial ids: the value is the tutorial's Id, as InTutorialType casts it.
    /// </summary>
    public enum TutorialType
    {
        None = 0,
        /// <summary>
        /// The values fall into two blocks, 17000x and 17100x; None (0) matches no tutorial.
        /// </summary>
        StartGame = 170001,
        EquipWeapon = 170002,
        ChangeName = 170003,
        GetHonghunPiece = 170004,
        FirstDivination = 170005,
        Hummer = 171001,
        Luckystar = 171002,
        Caihongji = 171003,
        Paozhu = 171004,
    }

    public enum ActiveType
    {
        /// <summary>
        /// The event pages here pass Sign, SpeLoginReward and Slot to the analysis manager when a
        /// reward is given.
        /// </summary>
        None = 0,
        Sign = 1,
        DailyTask = 2,
        SevenDayReward = 3,
        OneRMBBuy = 4,
        SixRMBBuy = 5,
        DisCount = 6,
        DoubleDrop = 7,
        Recharge = 8,
        SpeLoginReward = 9,
        WeekBattle = 10,
        Slot = 11,
    }

    /// <summary>
    /// Compares ActiveType values by value and hashes each to its integer, so Slot hashes to 11.
    /// </summary>
    public class ActiveTypeCompare : IEqualityComparer<ActiveType>
    {
        public bool Equals(ActiveType x, ActiveType y)
        {
            return x == y;
        }

        public int GetHashCode(ActiveType obj)
        {
            return (int)obj;
        }
    }

    public enum CallStoreType
    {
        NONE,
        CallStore,
        Divnation,
    }

    /// <summary>
    /// Store tabs; the value is the tab's toggle index.
    /// </summary>
    public enum StoreType
    {
        /// <summary>
        /// StorePanel casts the toggle index to this type. An index outside 0 to 2 turns on no page
        /// in ToggleClick and matches no case in OnProductClick.
        /// </summary>
        Cash = 0,
        Coin = 1,
        Item = 2,
    }

    public enum NoticeType
    {
        SystemNotice = 0,
        BonusNotice = 1,
        AddFriendNotice = 2,
        RequestEnergyNotice = 3,
        SendEnergyNotice = 4,
        RequestUnLockNotice = 5,
        RespondUnLockNotice = 6,
        ResetLevelNotice = 7,
    }

    public enum DailyTaskType
    {
        None = 0,
        NormalLevel = 1,
        HighLevel = 2,
        PlayWantedLevel = 3,
        CallDivCard = 4,
        BuyCashItem = 5,
        GetMingFruit = 6,
        HeroLearn = 7,
        RequestEnergy = 8,
        /// <summary>
        /// SignPanel adds to this task's count (9) after each sign.
        /// </summary>
        Sign = 9,
        CompleteDailyTask = 10,
    }

    public enum SignState
    {
        /// <summary>
        /// The implicit values are None 0, CanGet 1 and HadGet 2.
        /// </summary>
        None,
        CanGet,
        HadGet,
    }

    public enum SignType
    {
        /// <summary>
        /// Numbering starts at 1, so default(SignType), which is 0, is not a named member.
        /// </summary>
        SevenDay = 1,
        Daily = 2,
    }

    public enum EquipState
    {
        None,
        Equipped,
        Today,
        CanCompound,
        CanCollect,
    }

    public enum LanguageType
    {
        Zh_CN,
        SC,
        EN,
    }

    public enum OpenConxBoxType
    {
        Default,
        AddMove,
        CompoundItem,
    }

    public enum SeedLvUpFromType
    {
        Package,
        WorldTree,
    }

    /// <summary>
    /// Result codes of the activation-code check, as CheckCDKEYArg.code carries them.
    /// </summary>
    public enum CheckCDKEYCode
    {
        /// <summary>
        /// Success is 0, so an unset code reads as Success.
        /// </summary>
        Success = 0,
        Fail = 1,
        ServerError = 2,
        LinkServerError = 3,
    }
}
