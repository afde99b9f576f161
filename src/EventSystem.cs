/*
 * Passes game-wide notifications from senders to subscribers that never refer to each other. A
 * sender calls a FireXxx method on the shared instance, which hands the event's current delegate
 * to one of the two private Fire helpers. Those helpers call every subscribed handler on the
 * caller's thread before the FireXxx call returns. The class keeps no state beyond the events'
 * invocation lists, so a handler sees only the sender and the argument object passed in. Events
 * declared with plain EventHandler take any EventArgs; each of the others is typed to one argument
 * class.
 */
using System;
using Garvibex.Battle;
using Garvibex.Core;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// The game's event hub: each XxxHandler event is raised by its FireXxxEvent method.
    /// </summary>
    public class EventSystem : PelviRio.Singleton<EventSystem>
    {
        #region private
        /// <summary>
        /// The handler parameter is a copy of the event's delegate taken at the call, so the null
        /// check and the call see the same list even if a subscriber is removed in between. Null
        /// means nobody subscribed, and then nothing happens. Handlers run in the order they were
        /// added; if one throws, the later ones are skipped and the exception reaches the FireXxx
        /// caller.
        /// </summary>
        private static void Fire(EventHandler handler, object sender, EventArgs arg)
        {
            if (handler != null)
            {
                handler(sender, arg);
            }
        }

        /// <summary>
        /// Works like the non-generic helper, for events typed to an argument class. T is inferred
        /// from the event, so passing an argument of the wrong class fails to compile.
        /// </summary>
        private static void Fire<T>(EventHandler<T> handler, object sender, T arg)
        {
            if (handler != null)
            {
                handler(sender, arg);
            }
        }
        #endregion

        #region events
        /// <summary>
        /// Outside this class these events allow only += and -=, so code elsewhere can raise them
        /// only through the Fire methods below. Each subscription holds a reference to its
        /// handler's object, which keeps that object reachable and still called until it
        /// unsubscribes with the same method.
        /// </summary>
        public event EventHandler BattleFailHandler;
        public event EventHandler BattlePlayBlockHappyHandler;
        public event EventHandler BattleShieldBuildHandler;
        public event EventHandler BattleShieldDestroyHandler;
        public event EventHandler BattleStopBossFlashHandler;
        public event EventHandler RefreshNoticeBoxHandler;
        public event EventHandler BattleShowTargetEndHandler;
        public event EventHandler DestroyLoadingSceneHandler;
        public event EventHandler MemoryWarningHandler;
        public event EventHandler PanRoundEndHandler;
        public event EventHandler RefreshBattleItemHandler;
        public event EventHandler RefreshLocalizeHandler;
        public event EventHandler ResetGameBattleHandler;
        public event EventHandler SharedSuccessHandler;
        public event EventHandler SocialLoginOutHandler;
        public event EventHandler SocialLoginSuccessHandler;
        public event EventHandler AndroidBackButtonHandler;
        public event EventHandler ForceCloseTutorialHandler;
        public event EventHandler GetSharedRewardHandler;
        public event EventHandler GiveUpBattleHandler;
        public event EventHandler RefreshDiCashHandler;
        public event EventHandler RefreshLimitToUIHandler;
        public event EventHandler RefreshPackageItemHandler;
        public event EventHandler RefreshSeedPackageHandler;
        public event EventHandler RefreshUserCurrencyHandler;
        public event EventHandler ResetPanDataHandler;
        public event EventHandler SkipTutorialHandler;
        /// <summary>
        /// From here on, each event carries a specific argument class, and its FireXxx method takes
        /// exactly that class.
        /// </summary>
        public event EventHandler<BattleAddScoreArg> BattleAddScoreHandler;
        public event EventHandler<BattleLimitArg> BattleLimitChangeHandler;
        public event EventHandler<BattleTurnEndArg> BattleTurnEndHandler;
        public event EventHandler<CollectProperArg> CollectProperHandler;
        public event EventHandler<EndLastBonusArg> EndLastBonusHandler;
        public event EventHandler<EnterEnemyMoveArg> EnterEnemyMoveHandler;
        /// <summary>
        /// Raised by FireLastBonusEvent with an EnterLastBonusArg, which carries no data.
        /// </summary>
        public event EventHandler<EnterLastBonusArg> LastBonusHandler;
        public event EventHandler<PlayerSkillStateArg> PlayerSkillStateHandler;
        public event EventHandler<ResetGamePuzzleArg> ResetGamePuzzleHandler;
        public event EventHandler<HideWorldCameraArg> HideWorldCameraHandler;
        public event EventHandler<ShowMainUIArg> ShowMainUIHandler;
        public event EventHandler<HideBattleCameraArg> HideBattleCameraHandler;
        public event EventHandler<ShowMainUIAnimArg> ShowMainUIAnimHandler;
        public event EventHandler<BuySomethingSuccessArg> BuySomethingSuccessHandler;
        public event EventHandler<ChangeSceneArg> ChangeSceneHandler;
        public event EventHandler<PanelShowedArg> PanelShowedHandler;
        public event EventHandler<RefreshCurrentLevelArg> RefreshCurrentLevelHandler;
        public event EventHandler<RefreshGameUICameraArg> RefreshGameUICameraHandler;
        public event EventHandler<TutorialEndArg> TutorialEndHandler;
        public event EventHandler<WantedChangeIndexArg> WantedChangeIndexHandler;
        public event EventHandler<CheckCDKEYArg> CheckCDKEYHandler;
        public event EventHandler<CheckLoginTokenArg> CheckLoginTokenHandler;
        /// <summary>
        /// Raised by FireHttpCBEvent.
        /// </summary>
        public event EventHandler<HttpCallBackArg> HttpCBHandler;
        public event EventHandler<CheckOrderBackArg> CheckOrderBackHandler;
        public event EventHandler<RefreshRankArg> RefreshRankHandler;
        public event EventHandler<BlockClickArg> BlockClickHandler;
        public event EventHandler<BlockSwitchArg> BlockSwitchHandler;
        public event EventHandler<DamageToEnemyEventArg> DamageToEnemyHandler;
        public event EventHandler<RefreshLimitArg> RefreshLimitHandler;
        public event EventHandler<EliminateArg> EliminateHandler;
        public event EventHandler<EliminateCollectArg> EliminateCollectHandler;
        public event EventHandler<EliminateEndArg> EliminateEndHandler;
        /// <summary>
        /// This name has no Handler suffix; FireBattleInitEndEvent raises it.
        /// </summary>
        public event EventHandler<BattleInitArg> BattleInitEnd;
        public event EventHandler<RefreshNewMaskArg> RefreshNewMaskHandler;
        public event EventHandler<BattlePassLevelLimitArg> BattlePassLevelLimitHandler;
        /// <summary>
        /// Raised by FireBattlePlayerStateChangeEvent.
        /// </summary>
        public event EventHandler<BattlePlayerStateChangeArg> BattlePlayerStateChangeEventHandler;
        public event EventHandler<ShowAddMoveArg> ShowAddMoveHandler;
        public event EventHandler<BlockProperArg> BlockProperHandler;
        public event EventHandler<SkillReadyToPanArg> SkillReadyToPanHandler;
        /// <summary>
        /// Raised by FireSkillToPanEvent.
        /// </summary>
        public event EventHandler<SkillToPanEventArg> SkillToPanEventHandler;
        public event EventHandler<LevelFailArg> LevelFailHandler;
        #endregion

        #region fire
        /// <summary>
        /// Every Fire method passes sender and arg on unchanged. All handlers get the same arg
        /// object, so a handler that changes it changes what later handlers see. A plain EventArgs
        /// parameter accepts EventArgs.Empty when there is nothing to pass.
        /// </summary>
        public void FireBattleShowTargetEndEvent(object sender, EventArgs arg)
        {
            Fire(BattleShowTargetEndHandler, sender, arg);
        }

        public void FireDestroyLoadingSceneEvent(object sender, EventArgs arg)
        {
            Fire(DestroyLoadingSceneHandler, sender, arg);
        }

        public void FireMemoryWarningEvent(object sender, EventArgs arg)
        {
            Fire(MemoryWarningHandler, sender, arg);
        }

        public void FirePanRoundEndEvent(object sender, EventArgs arg)
        {
            Fire(PanRoundEndHandler, sender, arg);
        }

        public void FireRefreshBattleItemEvent(object sender, EventArgs arg)
        {
            Fire(RefreshBattleItemHandler, sender, arg);
        }

        public void FireRefreshLocalizeEvent(object sender, EventArgs arg)
        {
            Fire(RefreshLocalizeHandler, sender, arg);
        }

        public void FireRefreshNoticeBoxEvent(object sender, EventArgs arg)
        {
            Fire(RefreshNoticeBoxHandler, sender, arg);
        }

        public void FireResetGameBattleEvent(object sender, EventArgs arg)
        {
            Fire(ResetGameBattleHandler, sender, arg);
        }

        public void FireSharedSuccessEvent(object sender, EventArgs arg)
        {
            Fire(SharedSuccessHandler, sender, arg);
        }

        public void FireSocialLoginOutEvent(object sender, EventArgs arg)
        {
            Fire(SocialLoginOutHandler, sender, arg);
        }

        public void FireSocialLoginSuccessEvent(object sender, EventArgs arg)
        {
            Fire(SocialLoginSuccessHandler, sender, arg);
        }

        public void FireAndroidBackButtonEvent(object sender, EventArgs arg)
        {
            Fire(AndroidBackButtonHandler, sender, arg);
        }

        public void FireForceCloseTutorialEvent(object sender, EventArgs arg)
        {
            Fire(ForceCloseTutorialHandler, sender, arg);
        }

        public void FireGetSharedRewardEvent(object sender, EventArgs arg)
        {
            Fire(GetSharedRewardHandler, sender, arg);
        }

        public void FireGiveUpBattleEvent(object sender, EventArgs arg)
        {
            Fire(GiveUpBattleHandler, sender, arg);
        }

        public void FireRefreshDiCashEvent(object sender, EventArgs arg)
        {
            Fire(RefreshDiCashHandler, sender, arg);
        }

        public void FireRefreshLimitToUIEvent(object sender, EventArgs arg)
        {
            Fire(RefreshLimitToUIHandler, sender, arg);
        }

        public void FireRefreshPackageItemEvent(object sender, EventArgs arg)
        {
            Fire(RefreshPackageItemHandler, sender, arg);
        }

        public void FireRefreshSeedPackageEvent(object sender, EventArgs arg)
        {
            Fire(RefreshSeedPackageHandler, sender, arg);
        }

        /// <summary>
        /// Carries no values, so handlers must read the current amounts themselves when it fires.
        /// </summary>
        public void FireRefreshUserCurrencyEvent(object sender, EventArgs arg)
        {
            Fire(RefreshUserCurrencyHandler, sender, arg);
        }

        public void FireResetPanDataEvent(object sender, EventArgs arg)
        {
            Fire(ResetPanDataHandler, sender, arg);
        }

        public void FireSkipTutorialEvent(object sender, EventArgs arg)
        {
            Fire(SkipTutorialHandler, sender, arg);
        }

        /// <summary>
        /// Score goes to handlers exactly as the sender set it; nothing here adds or checks it, so
        /// a zero or negative value arrives unchanged.
        /// </summary>
        public void FireBattleAddScoreEvent(object sender, BattleAddScoreArg arg)
        {
            Fire(BattleAddScoreHandler, sender, arg);
        }

        /// <summary>
        /// LimitValue is passed on unchecked, and this class keeps no copy of it.
        /// </summary>
        public void FireBattleLimitChangeEvent(object sender, BattleLimitArg arg)
        {
            Fire(BattleLimitChangeHandler, sender, arg);
        }

        public void FireCollectProperEvent(object sender, CollectProperArg arg)
        {
            Fire(CollectProperHandler, sender, arg);
        }

        public void FireEndLastBonusEvent(object sender, EndLastBonusArg arg)
        {
            Fire(EndLastBonusHandler, sender, arg);
        }

        /// <summary>
        /// IsFirstReset is false unless the sender sets it.
        /// </summary>
        public void FireResetGamePuzzleEvent(object sender, ResetGamePuzzleArg arg)
        {
            Fire(ResetGamePuzzleHandler, sender, arg);
        }

        public void FireHideWorldCameraEvent(object sender, HideWorldCameraArg arg)
        {
            Fire(HideWorldCameraHandler, sender, arg);
        }

        public void FireShowMainUIEvent(object sender, ShowMainUIArg arg)
        {
            Fire(ShowMainUIHandler, sender, arg);
        }

        public void FireHideBattleCameraEvent(object sender, HideBattleCameraArg arg)
        {
            Fire(HideBattleCameraHandler, sender, arg);
        }

        public void FireShowMainUIAnimEvent(object sender, ShowMainUIAnimArg arg)
        {
            Fire(ShowMainUIAnimHandler, sender, arg);
        }

        public void FireBuySomethingSuccessEvent(object sender, BuySomethingSuccessArg arg)
        {
            Fire(BuySomethingSuccessHandler, sender, arg);
        }

        /// <summary>
        /// From and To reach handlers as set; nothing here compares them, so the event still fires
        /// when both are the same level.
        /// </summary>
        public void FireChangeSceneEvent(object sender, ChangeSceneArg arg)
        {
            Fire(ChangeSceneHandler, sender, arg);
        }

        /// <summary>
        /// isShow is false unless the sender sets it.
        /// </summary>
        public void FirePanelShowedEvent(object sender, PanelShowedArg arg)
        {
            Fire(PanelShowedHandler, sender, arg);
        }

        public void FireRefreshCurrentLevelEvent(object sender, RefreshCurrentLevelArg arg)
        {
            Fire(RefreshCurrentLevelHandler, sender, arg);
        }

        /// <summary>
        /// mainCamera is null unless the sender sets it. Handlers get the Camera reference itself,
        /// so all of them act on the same camera object.
        /// </summary>
        public void FireRefreshGameUICameraEvent(object sender, RefreshGameUICameraArg arg)
        {
            Fire(RefreshGameUICameraHandler, sender, arg);
        }

        public void FireTutorialEndEvent(object sender, TutorialEndArg arg)
        {
            Fire(TutorialEndHandler, sender, arg);
        }

        public void FireHttpCBEvent(object sender, HttpCallBackArg arg)
        {
            Fire(HttpCBHandler, sender, arg);
        }

        public void FireCheckOrderBackEvent(object sender, CheckOrderBackArg arg)
        {
            Fire(CheckOrderBackHandler, sender, arg);
        }

        public void FireRefreshRankEvent(object sender, RefreshRankArg arg)
        {
            Fire(RefreshRankHandler, sender, arg);
        }

        public void FireBlockClickEvent(object sender, BlockClickArg arg)
        {
            Fire(BlockClickHandler, sender, arg);
        }

        /// <summary>
        /// fromCoord and toCoord reach handlers as the sender set them; nothing here checks them
        /// against the board or against each other.
        /// </summary>
        public void FireBlockSwitchEvent(object sender, BlockSwitchArg arg)
        {
            Fire(BlockSwitchHandler, sender, arg);
        }

        public void FireDamageToEnemyEvent(object sender, DamageToEnemyEventArg arg)
        {
            Fire(DamageToEnemyHandler, sender, arg);
        }

        /// <summary>
        /// count is passed on with its AddType; handlers read type to tell moves from seconds.
        /// BuyAddMove is false unless the sender sets it.
        /// </summary>
        public void FireRefreshLimitEvent(object sender, RefreshLimitArg arg)
        {
            Fire(RefreshLimitHandler, sender, arg);
        }

        public void FireRefreshNewMaskEvent(object sender, RefreshNewMaskArg arg)
        {
            Fire(RefreshNewMaskHandler, sender, arg);
        }

        /// <summary>
        /// Counter has no initializer, so handlers get null unless the sender filled it in. When it
        /// is set, all handlers share the one dictionary.
        /// </summary>
        public void FireEliminateEvent(object sender, EliminateArg arg)
        {
            Fire(EliminateHandler, sender, arg);
        }

        /// <summary>
        /// Commands starts as an empty list, so handlers can add to it without a null check. Later
        /// handlers see what earlier ones added, and so does the sender once this call returns,
        /// because the list is shared.
        /// </summary>
        public void FireEliminateCollectEvent(object sender, EliminateCollectArg arg)
        {
            Fire(EliminateCollectHandler, sender, arg);
        }

        /// <summary>
        /// Command is null and both bools are false unless the sender sets them.
        /// </summary>
        public void FireEliminateEndEvent(object sender, EliminateEndArg arg)
        {
            Fire(EliminateEndHandler, sender, arg);
        }

        public void FireBattleFailEvent(object sender, EventArgs arg)
        {
            Fire(BattleFailHandler, sender, arg);
        }

        public void FireBattleTurnEndEvent(object sender, BattleTurnEndArg arg)
        {
            Fire(BattleTurnEndHandler, sender, arg);
        }

        public void FireLastBonusEvent(object sender, EnterLastBonusArg arg)
        {
            Fire(LastBonusHandler, sender, arg);
        }

        public void FirePlayerSkillStateEvent(object sender, PlayerSkillStateArg arg)
        {
            Fire(PlayerSkillStateHandler, sender, arg);
        }

        public void FireEnterEnemyMoveEvent(object sender, EnterEnemyMoveArg arg)
        {
            Fire(EnterEnemyMoveHandler, sender, arg);
        }

        public void FireSkillReadyToPanEvent(object sender, SkillReadyToPanArg arg)
        {
            Fire(SkillReadyToPanHandler, sender, arg);
        }

        /// <summary>
        /// Raises SkillToPanEventHandler. SkillReadyToPanHandler is a separate event, raised by
        /// FireSkillReadyToPanEvent.
        /// </summary>
        public void FireSkillToPanEvent(object sender, SkillToPanEventArg arg)
        {
            Fire(SkillToPanEventHandler, sender, arg);
        }

        public void FireBattleStopBossFlashEvent(object sender, EventArgs arg)
        {
            Fire(BattleStopBossFlashHandler, sender, arg);
        }

        public void FireBattlePlayerStateChangeEvent(object sender, BattlePlayerStateChangeArg arg)
        {
            Fire(BattlePlayerStateChangeEventHandler, sender, arg);
        }

        public void FireWantedChangeIndexEvent(object sender, WantedChangeIndexArg arg)
        {
            Fire(WantedChangeIndexHandler, sender, arg);
        }

        /// <summary>
        /// Nothing is kept for late subscribers: a handler added after this call never receives
        /// this battle's LevelData, IsTutorial or TutorialId.
        /// </summary>
        public void FireBattleInitEndEvent(object sender, BattleInitArg arg)
        {
            Fire(BattleInitEnd, sender, arg);
        }

        public void FireBattlePassLevelLimitEvent(object sender, BattlePassLevelLimitArg arg)
        {
            Fire(BattlePassLevelLimitHandler, sender, arg);
        }

        public void FireShowAddMoveEvent(object sender, ShowAddMoveArg arg)
        {
            Fire(ShowAddMoveHandler, sender, arg);
        }

        public void FireBlockProperEvent(object sender, BlockProperArg arg)
        {
            Fire(BlockProperHandler, sender, arg);
        }

        /// <summary>
        /// LevelFailHandler and BattleFailHandler are separate events, so raising one never raises
        /// the other, and a handler must subscribe to each one it needs.
        /// </summary>
        public void FireLevelFailEvent(object sender, LevelFailArg arg)
        {
            Fire(LevelFailHandler, sender, arg);
        }
        #endregion
    }
}
