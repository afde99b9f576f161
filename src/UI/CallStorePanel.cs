/*
 * Runs the summon store. It shows the one-call and ten-call prices from config and a free single
 * call with a per-second countdown, and it turns button clicks into random draws from data pools.
 * A draw adds the item to the user data, grants energy items, saves the affected data files,
 * uploads, logs an analytics event, and passes the results to CallOnePanel or CallTenPanel while
 * the main view is hidden. Each free or paid draw first runs OnReturnButton, which closes both
 * result panels. The free-call state set by RefreshFreeCall drives both the labels and the Update
 * countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using System;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// One draw result: the item drawn and what AddItem returned for it. The save code treats a
    /// character with no piece as a new character and anything else as package data, and the result
    /// panels show the piece when it is present.
    /// </summary>
    public class CallStoreItemData
    {
        public UserItemData m_ItemData;
        public UserItemData m_PieceData;
        public CallStoreItemData(UserItemData ItemData, UserItemData PieceData)
        {
            m_ItemData = ItemData;
            m_PieceData = PieceData;
        }
    }
    /// <summary>
    /// 召集处面板
    /// </summary>
    public class CallStorePanel : UIPanelBase
    {
        public CallOnePanel m_CallOnePanel;
        public CallTenPanel m_CallTenPanel;
        public GameObject m_MainPanel;

        public Text m_CallOneCost;
        public Text m_CallTenCost;
        public Text m_FreeCall;
        public Text m_FreeCallTime;

        /// <summary>
        /// Fallback prices; InitPanel overwrites both from config.
        /// </summary>
        int m_CallOneNeedCoin = 100;
        int m_CallTenNeedCoin = 900;
        /// <summary>
        /// Set by RefreshFreeCall; while it is false, Update runs the countdown.
        /// </summary>
        bool m_CanFreeCall = false;

        /// <summary>
        /// Seconds gathered since the last countdown tick.
        /// </summary>
        float m_Timer = 0f;
        TimeSpan m_LeftTime = new TimeSpan();

        public void InitPanel()
        {
            m_MainPanel.SetActive(true);
            m_CallOnePanel.ClosePanelDirect();
            m_CallTenPanel.ClosePanelDirect();
            m_CallOneNeedCoin = GameConfigDataManager.Instance.CallOneStoreCost;
            m_CallTenNeedCoin = GameConfigDataManager.Instance.CallTenStoreCost;
            // Passing false lets the start-game tutorial force a free call on this first view.
            RefreshFreeCall(false);
            m_CallOneCost.text = m_CallOneNeedCoin.ToString();
            m_CallTenCost.text = m_CallTenNeedCoin.ToString();
            ShowPanelDirect(UIPanelType.CallStorePanel);
        }

        void RefreshFreeCall(bool isReturn)
        {
            // During the start-game tutorial the first view offers a free call; returning from a
            // result panel passes true and reads the real state instead.
            if (Singleton<GameUIManager>.Instance.InTutorialType == TutorialType.StartGame && !isReturn)
            {
                m_CanFreeCall = true;
            }
            else
            {
                m_CanFreeCall = Singleton<UserDataManager>.Instance.UserCurrencyData.IsFreeCallReady();
            }
            
            // The free label and the cost and countdown labels are shown in turn, never together.
            m_FreeCall.enabled = m_CanFreeCall;
            m_CallOneCost.enabled = !m_CanFreeCall;
            m_FreeCallTime.enabled = !m_CanFreeCall;
            if (!m_CanFreeCall)
            {
                // Resetting the timer makes the first Update tick come a full second after this.
                m_Timer = 0;
                // The stored time left plus the configured free-call hours, counted in hours,
                // gives the countdown; plus the second RefreshTime takes off.
                m_LeftTime = Singleton<UserDataManager>.Instance.UserCurrencyData.GetFreeCallLeftTime();
                m_LeftTime += new TimeSpan(GameConfigDataManager.Instance.FreeCallTime, 0, 1);
                RefreshTime();
            }

        }

        void Update()
        {
            if (!m_CanFreeCall)
            {
                m_Timer += Time.deltaTime;
                // Subtracting one instead of zeroing keeps the fraction, so ticks don't drift; at
                // most one tick runs per frame, and any extra time carries over.
                if (m_Timer > 1){
                    m_Timer--;
                    RefreshTime();
                }
            }
        }

        void RefreshTime()
        {
            // Each tick counts one second down before drawing. For example, 1:00:05 becomes
            // 1:00:04 and uses the hour format, while 0:59:59 uses the minutes-and-seconds format.
            m_LeftTime -= new TimeSpan(0, 0, 1);
            if (m_LeftTime.TotalSeconds >= 0)
            {
                // TotalHours prints a whole 26 h correctly when days are present.
                if (m_LeftTime.TotalHours >= 1)
                {
                    m_FreeCallTime.text = string.Format(GameUtility.GetString(StringType.CallStore_FreeTime_HadHour), (long)m_LeftTime.TotalHours, m_LeftTime.Minutes, m_LeftTime.Seconds);
                }
                else
                {
                    m_FreeCallTime.text = string.Format(GameUtility.GetString(StringType.CallStore_FreeTime_NoHour), m_LeftTime.Minutes, m_LeftTime.Seconds);
                }
                
            }
            else
            {
                // Once the countdown passes zero, the real free-call state is read again; if a
                // free call is still not ready, a fresh countdown starts from the stored time.
                RefreshFreeCall(false);
            }
        }

        /// <summary>
        /// 点击返回到主界面
        /// </summary>
        public void OnReturnButton()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Restores and refreshes the main view only when a result panel had hidden it.
            if (!m_MainPanel.activeSelf)
            {
                m_MainPanel.SetActive(true);
                RefreshFreeCall(true);
            }
            m_CallOnePanel.ClosePanelDirect();
            m_CallTenPanel.ClosePanelDirect();
        }

        /// <summary>
        /// 点击退出整个页面
        /// </summary>
        public override void OnExitButtonClick()
        {
            ClosePanelDirect(true);
        }

        /// <summary>
        /// 根据玩家的是否可以免费召集决定召集一次的结果，召集1次召集一个随机物品
        /// </summary>
        public void OnCallOneButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (Singleton<GameUIManager>.Instance.InTutorialType == TutorialType.StartGame)
            {
                // Tutorial draw: a fixed item with count 1 is shown without calling AddItem and
                // without any coin or free-call change; only currency data is saved.
                UserItemData returndata = new UserItemData(99002, 1);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                m_CallOnePanel.InitPanel(new CallStoreItemData(returndata, null), m_CallOneNeedCoin);
                m_MainPanel.SetActive(false);
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_Summon);
            }
            else if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsFreeCallReady())
            {
                OnReturnButton();
                UserItemData randomData = null;
                // The first single call ever uses its own pool and saves the flag right away.
                if (!Singleton<UserDataManager>.Instance.UserInfoData.HadFirCallOne)
                {
                    randomData = FirCallOneDataManager.Instance.RandomOne();
                    Singleton<UserDataManager>.Instance.UserInfoData.HadFirCallOne = true;
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                }
                else if (Singleton<UserDataManager>.Instance.UserCurrencyData.CallOneCount > 15)
                {
                    randomData = SpeLotteryDataManager.Instance.RandomOne();
                    Singleton<UserDataManager>.Instance.UserCurrencyData.CallOneCount = 0;
                }
                else
                {
                    randomData = LotteryDrawDataManager.Instance.RandomOne();
                    Singleton<UserDataManager>.Instance.UserCurrencyData.CallOneCount++;
                }
                
                // If the pool gives nothing, no item, energy or free-call time is granted, though
                // the flag or counter changed above stays changed.
                if (randomData != null)
                {
                    // Starts the next free-call wait and restarts the countdown.
                    Singleton<UserDataManager>.Instance.UserCurrencyData.SetFreeCallTime();
                    RefreshFreeCall(false);
                    // The return value of AddItem is kept as the piece data for the result and
                    // decides which file is saved.
                    UserItemData subPieceData = Singleton<UserDataManager>.Instance.AddItem(randomData);
                    Singleton<UserDataManager>.Instance.AddItem(GameUtility.SmEnergyItem, 1);
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                    if (randomData.Data.ItemType == ItemType.Character && subPieceData == null)
                    {
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                    }
                    else
                    {
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                    }
                    m_CallOnePanel.InitPanel(new CallStoreItemData(randomData, subPieceData), m_CallOneNeedCoin);
                    m_MainPanel.SetActive(false);
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_Summon);
                    Singleton<UserDataManager>.Instance.UploadAll(false, false);
                    // Logged with cost 0 because the call was free.
                    Singleton<GameAnalysisManager>.Instance.SendCallStoreCallOneEvent(randomData, 0);
                }
            }
            else if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= m_CallOneNeedCoin && m_CallOneNeedCoin > 0)
            {
                OnReturnButton();
                UserItemData randomData = null;
                // Paid calls count up before the check and compare with 14. A count of 14 becomes
                // 15, draws from the special pool and resets to 0, so with only paid calls after a
                // reset, the 15th one draws special.
                Singleton<UserDataManager>.Instance.UserCurrencyData.CallOneCount++;
                if (!Singleton<UserDataManager>.Instance.UserInfoData.HadFirCallOne)
                {
                    randomData = FirCallOneDataManager.Instance.RandomOne();
                    Singleton<UserDataManager>.Instance.UserInfoData.HadFirCallOne = true;
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                }
                else if (Singleton<UserDataManager>.Instance.UserCurrencyData.CallOneCount > 14)
                {
                    randomData = SpeLotteryDataManager.Instance.RandomOne();
                    Singleton<UserDataManager>.Instance.UserCurrencyData.CallOneCount = 0;
                }
                else
                {
                    randomData = LotteryDrawDataManager.Instance.RandomOne();
                }

                if (randomData != null)
                {
                    // Coins are taken only after a draw succeeded.
                    Singleton<UserDataManager>.Instance.AddCoin(-m_CallOneNeedCoin,true,true);
                    UserItemData subPieceData = Singleton<UserDataManager>.Instance.AddItem(randomData);
                    Singleton<UserDataManager>.Instance.AddItem(GameUtility.SmEnergyItem, 1);
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                    if (randomData.Data.ItemType == ItemType.Character && subPieceData == null)
                    {
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                    }
                    else
                    {
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                    }
                    m_CallOnePanel.InitPanel(new CallStoreItemData(randomData, subPieceData), m_CallOneNeedCoin);
                    m_MainPanel.SetActive(false);
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_Summon);
                    Singleton<UserDataManager>.Instance.UploadAll(false, false);
                    // Logged with the paid cost.
                    Singleton<GameAnalysisManager>.Instance.SendCallStoreCallOneEvent(randomData, m_CallOneNeedCoin);
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel();
            }
        }

        /// <summary>
        /// 根据玩家拥有的金币数量决定召集十次的结果
        /// </summary>
        public void OnCallTenButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Uses the same coin and positive-cost rule as the single call.
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= m_CallTenNeedCoin && m_CallTenNeedCoin > 0)
            {
                OnReturnButton();
                List<CallStoreItemData> randomDatas = new List<CallStoreItemData>();
                bool hadpack = false;
                bool hadchar = false;
                // The draw whose index equals this value uses the first-ten pool the first time
                // and the special pool after that; the others use the normal pool.
                int needSpeindex = MathUtility.GetIntRandom(10);
                // Coins are taken up front, before any draw, so null draws still cost the full
                // price.
                Singleton<UserDataManager>.Instance.AddCoin(-m_CallTenNeedCoin, true, true);
                for (int i = 0; i < 10; i++)
                {
                    UserItemData randomData = null;
                    if (i == needSpeindex)
                    {
                        if (!Singleton<UserDataManager>.Instance.UserInfoData.HadFirCallTen)
                        {
                            randomData = FirCallTenDataManager.Instance.RandomOne();
                            Singleton<UserDataManager>.Instance.UserInfoData.HadFirCallTen = true;
                            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                        }
                        else {
                            randomData = SpeLotteryDataManager.Instance.RandomOne();
                        }
                    }
                    else
                    {
                        randomData = LotteryDrawDataManager.Instance.RandomOne();
                    }

                    // Null draws are skipped, so the list can hold fewer than ten results.
                    if (randomData != null)
                    {
                        UserItemData subPieceData = Singleton<UserDataManager>.Instance.AddItem(randomData);
                        randomDatas.Add(new CallStoreItemData(randomData, subPieceData));
                        // Each result marks which data file needs saving; a batch with both new
                        // characters and other items saves both files.
                        if (randomData.Data.ItemType == ItemType.Character && subPieceData ==null)
                        {
                            hadchar = true;
                        }
                        else
                        {
                            hadpack = true;
                        }
                        
                    }
                }
                // Grants ten energy items however many draws succeeded.
                Singleton<UserDataManager>.Instance.AddItem(GameUtility.SmEnergyItem, 10);
                if (hadchar)
                {
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                }
                if (hadpack)
                {
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                }

                m_CallTenPanel.InitPanel(randomDatas, m_CallTenNeedCoin);
                m_MainPanel.SetActive(false);
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_Summon);
                Singleton<UserDataManager>.Instance.UploadAll(false, false);
                Singleton<GameAnalysisManager>.Instance.SendCallStoreCallTenEvent(randomDatas, m_CallTenNeedCoin);
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel();
            }
        }

        public void OnCallPreViewButtonClick()
        {
            // Opens the preview with the CallStore type, which lists the LotteryDrawDataManager
            // pool that the normal draws here use.
            Singleton<GameUIManager>.Instance.OpenCallPreViewPanel(CallStoreType.CallStore);
        }
    }
}
