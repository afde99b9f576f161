/*
 * Offers extra moves or extra time when a battle's limit is reached, either by spending an owned
 * item or by buying one with coins. ShowAddMove is reached through the event system: it records
 * the limit type in m_BattleType, picks the title and tip, and chooses between the owned-item view
 * and the buy view, and the button handlers later read that recorded state. Buying deducts the
 * discounted price and fires a refresh-limit event worth 5 moves or 26 for time; using spends one
 * item 90016, temporary stock first and package second, for 5 moves. Exit closes the panel and
 * fires the give-up event.
 */
using UnityEngine;
using UnityEngine.UI;
using Garvibex.Battle;

namespace Garvibex.UI
{
    public class AddMovePanel : UIPanelBase
    {
        public GameObject m_HadItemObj;
        public GameObject m_BuyItemObj;
        public GameObject m_AddMoveObj;
        public GameObject m_AddTimeObj;

        public Image m_AddMoveTitle;
        public Image m_AddTimeTitle;
        public Image m_BetTitle;
        public Text m_ItemCount;

        public Text m_ItemPrice;
        public GameObject m_ItemDisCountObj;
        public Text m_ItemDisCountStr;

        public Text m_DialogText;
        /// <summary>
        /// Store entry for item 90016, looked up only when the buy view is chosen; while it is null
        /// the buy button does nothing.
        /// </summary>
        private StoreItemData m_Itemdata;

        /// <summary>
        /// Limit type from the most recent ShowAddMove; both button handlers branch on it.
        /// </summary>
        private LimitType m_BattleType;

       
        /// <summary>
        /// The handler stays subscribed after the object is deactivated here, so the event can
        /// still reach ShowAddMove and reopen the panel.
        /// </summary>
        void Start()
        {
            RegisterEvent();
            gameObject.SetActive(false);
            transform.localScale = Vector3.one;
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        private void RegisterEvent()
        {
            PelviRio.Singleton<EventSystem>.Instance.ShowAddMoveHandler += ShowAddMove;
        }

        /// <summary>
        /// 反注册事件
        /// </summary>
        private void UnRegisterEvent()
        {
            // Unsubscribes only when the event-system instance is not null, so OnDestroy does not
            // throw when it is already gone.
            if (PelviRio.Singleton<EventSystem>.Instance != null)
            {
                PelviRio.Singleton<EventSystem>.Instance.ShowAddMoveHandler -= ShowAddMove;
            }
        }

        private void ShowAddMove(object obj, ShowAddMoveArg arg)
        {
            string tip = string.Empty;
            bool BuyBool = false;

            m_BattleType = arg.type;
            // Only LimitType.move shows the move art; any other type, time included, shows the
            // time art.
            bool MoveBool = (m_BattleType == LimitType.move);

            m_AddTimeObj.SetActive(MoveBool == false);
            m_AddMoveObj.SetActive(MoveBool == true);


            // All three titles are cleared first so that only the branch taken below enables one.
            m_AddTimeTitle.enabled = false;
            m_AddMoveTitle.enabled = false;
            m_BetTitle.enabled = false;

            //下注失败
            if (arg.failtype == WeekBetFailType.LessThanFirst)
            {
                // A LessThanFirst bet failure always goes to the buy view with the bet title,
                // whatever the limit type.
                tip = GameUtility.GetString(StringType.AddMove_BetTip); 
                m_BuyItemObj.SetActive(true);
                m_HadItemObj.SetActive(false);
                m_BetTitle.enabled = true;
                BuyBool = true;
            }
            else
            {
                // A time limit never checks owned items and always offers a purchase.
                if (m_BattleType == LimitType.time)
                {
                    tip = GameUtility.GetString(StringType.AddMove_AddTimeTip); ;
                    m_BuyItemObj.SetActive(true);
                    m_HadItemObj.SetActive(false);
                    m_AddTimeTitle.enabled = true;
                    BuyBool = true;
                }
                else if (m_BattleType == LimitType.move)
                {
                    if (arg.lvType == LevelType.WeekBattle)
                    {
                        tip = GameUtility.GetString(StringType.WeekBattle_AddMoveTip); ;
                    }
                    else
                    {
                        tip = GameUtility.GetString(StringType.AddMove_AddMoveTip); ;
                    }
                    

                    // Temporary stock is checked first and the package only when that is zero or
                    // less; for example temp 0 and package 2 give count 2, so the owned view shows
                    // "2".
                    int count = PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.GetTempItemCount(90016);
                    if (count <= 0)
                    {
                        count = PelviRio.Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(90016);
                    }
                    // The buy view is chosen only when neither source holds the item.
                    BuyBool = (count <= 0);
                    m_HadItemObj.SetActive(!BuyBool);
                    m_BuyItemObj.SetActive(BuyBool);
                    m_AddMoveTitle.enabled = true;

                    if (!BuyBool)
                    {
                        m_ItemCount.text = count.ToString();
                        // The owned view is shown at once; the buy view is shown further down only
                        // if the store entry is found, so with no entry ShowAddMove ends with the
                        // panel still hidden.
                        ShowPanelDirect(UIPanelType.AddMovePanel, false);
                    }
                }
            }

            m_DialogText.text = tip;
            if (BuyBool)
            {
                // The label always shows DisCountPrice; the discount marker and its text appear
                // only when the entry reports a discount.
                m_Itemdata = StoreItemDataManager.Instance.GetDataByItemId(90016);
                if (m_Itemdata != null)
                {
                    bool isDisCount = m_Itemdata.IsInDisCount;
                    m_ItemDisCountObj.SetActive(isDisCount);
                    m_ItemPrice.text = m_Itemdata.DisCountPrice.ToString();
                    if (isDisCount)
                    {
                        m_ItemDisCountStr.text = m_Itemdata.RealDisCountStr;
                    }
                    ShowPanelDirect(UIPanelType.AddMovePanel, false);
                }
            }
        }

        public void BuyItemButtonClick()
        {
            PelviRio.Singleton<AudioManager>.Instance.PlayButtonClick();
            // Needs both a store entry and a recorded limit type other than None.
            if (m_Itemdata != null && m_BattleType != LimitType.None)
            {
                // The purchase needs enough coins and a price above zero; for example 100 coins
                // against a price of 120 opens the coin-not-enough panel instead, as does a price
                // of zero.
                if (PelviRio.Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= m_Itemdata.DisCountPrice && m_Itemdata.DisCountPrice > 0 )
                {
                    // Coins are deducted by adding the negated price.
                    PelviRio.Singleton<UserDataManager>.Instance.AddCoin(-m_Itemdata.DisCountPrice,true,true);

                    RefreshLimitArg tempitem = new RefreshLimitArg();
                    // A move limit adds 5 moves, a time limit adds 26.
                    if (m_BattleType == LimitType.move)
                    {
                        tempitem.type = AddType.Move;
                        tempitem.count = 5;
                    }
                    else if (m_BattleType == LimitType.time)
                    {
                        tempitem.type = AddType.Time;
                        tempitem.count = 26;
                    }
                    tempitem.BuyAddMove = true;
                    // The refresh-to-UI event carries no value; BattleTargetPanel's handler reads
                    // the battle's current turn or time, so the limit event is fired first.
                    PelviRio.Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, tempitem);
                    PelviRio.Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);
                    ClosePanelDirect(true);
                   
                    // The analytics event is sent after closing, with the price that was charged.
                    PelviRio.Singleton<GameAnalysisManager>.Instance.SendBuyItemInBattleEvent(tempitem, m_Itemdata.DisCountPrice);
                }
                else
                {
                    PelviRio.Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel(OpenConxBoxType.AddMove, 0);
                }
            }
        }

        public void UseItemButtonClick()
        {
            PelviRio.Singleton<AudioManager>.Instance.PlayButtonClick();
            // Items are used only outside time limits, and each use adds 5 moves.
            if (m_BattleType != LimitType.time)
            {
                // Temporary stock is spent before package stock, in the same order ShowAddMove
                // counted them.
                int count = PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.GetTempItemCount(90016);

                if (count > 0)
                {
                    PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.UseTempItem(90016);
                    RefreshLimitArg tempitem = new RefreshLimitArg();
                    tempitem.type = AddType.Move;
                    tempitem.count = 5;
                    tempitem.BuyAddMove = true;
                    PelviRio.Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, tempitem);
                    PelviRio.Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);
                    ClosePanelDirect(true);
                    // The battle-item refresh is fired after the panel closes.
                    PelviRio.Singleton<EventSystem>.Instance.FireRefreshBattleItemEvent(this, null);
                }
                else
                {
                    count = PelviRio.Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(90016);
                    if (count > 0)
                    {
                        // When UseItem reports failure nothing is fired and the panel stays open.
                        bool useResult = PelviRio.Singleton<UserDataManager>.Instance.UserPackageData.UseItem(90016);
                        if (useResult)
                        {
                            RefreshLimitArg tempitem = new RefreshLimitArg();
                            tempitem.type = AddType.Move;
                            tempitem.count = 5;
                            tempitem.BuyAddMove = true;
                            PelviRio.Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, tempitem);
                            PelviRio.Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);
                            ClosePanelDirect(true);
                            PelviRio.Singleton<EventSystem>.Instance.FireRefreshBattleItemEvent(this, null);
                        }
                    }
                }
            }
        }

       

        public void ExitButtonClick()
        {
            PelviRio.Singleton<AudioManager>.Instance.PlayButtonClick();
            // The panel is closed before the give-up event is fired.
            ClosePanelDirect(true);
            PelviRio.Singleton<EventSystem>.Instance.FireGiveUpBattleEvent(this, null);
        }
    }
}
