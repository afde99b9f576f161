/*
 * Shows a seven-day login reward track where each day is claimed in sequence, at most one per day.
 * SevenDayRewardPanel works out each day's state from stored claim flags and today's flag. It then
 * pushes that state into one SevenDayRewardItem per row and scrolls to the claimable day. A row's
 * button calls back into OnRewardClick, which checks the same rules again before GetReward saves
 * the claim, grants items and redraws.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace Garvibex.UI
{
    public class SevenDayRewardItem : MonoBehaviour
    {
        public List<PackageItem> m_RewardItems;
        public Text m_Title;
        public Button m_RewardButton;
        public Image m_HadGet;
        public GameObject m_Fx;
        private SevenDayRewardPanel m_Manager;
        private SevenDayRewardData m_Data;

        /// <summary>
        /// 刷新item
        /// </summary>
        /// <param name="state">0.默认状态1.没有领2.已领取</param>
        public void RefreshItem(SevenDayRewardPanel manager,SevenDayRewardData data,SignState state)
        {
            m_Manager = manager;
            if (data != null)
            {
                m_Data = data;
                // Reward slots beyond the day's reward count are hidden, so a day can list fewer
                // rewards than there are slots.
                for (int i = 0; i < m_RewardItems.Count;i++ )
                {
                    if (i < m_Data.Reward.Count)
                    {
                        m_RewardItems[i].gameObject.SetActive(true);
                        m_RewardItems[i].InitItem(new PackageItemData(m_Data.Reward[i],OnItemClick, -1));
                        m_RewardItems[i].Refresh();
                    }
                    else
                    {
                        m_RewardItems[i].gameObject.SetActive(false);
                    }
                }

                // A claimed day shows the claimed mark. A claimable day shows the button and
                // effect. Any other state shows only the effect.
                if (state == SignState.HadGet)
                {
                    m_HadGet.enabled = true;
                    m_RewardButton.gameObject.SetActive(false);
                    m_Fx.SetActive(false);
                }
                else if (state == SignState.CanGet)
                {
                    m_HadGet.enabled = false;
                    m_RewardButton.gameObject.SetActive(true);
                    m_Fx.SetActive(true);
                }
                else
                {
                    m_HadGet.enabled = false;
                    m_RewardButton.gameObject.SetActive(false);
                    m_Fx.SetActive(true);
                }
                m_Title.text = data.Id.ToString();
            }
        }

        public void OnClick()
        {
            if (m_Manager != null)
            {
                m_Manager.OnRewardClick(m_Data);
            }
        }

        public void OnItemClick(EquipItemData data)
        {
            GameUIManager.Instance.OpenItemInfo(data);
        }
    }

    public class SevenDayRewardPanel : BaseActiveUI
    {
        public RectTransform m_Content;
        public List<SevenDayRewardItem> m_RewardItem = new List<SevenDayRewardItem>();

        public override void InitPanel(ActivePanel manager, ActiveData activedata)
        {
            RefreshPanel();
        }

        private void RefreshPanel()
        {
            bool haveNoGet = false;
            bool hadGetToady = UserDataManager.Instance.UserInfoData.HadGetSevenDayRewardToady;
            int currentCount = 0;
            // Rows map to days by index plus one, and rows with no matching data are skipped.
            for (int i = 0; i < m_RewardItem.Count; i++)
            {
                SevenDayRewardData data = SevenDayRewardDataManager.Instance.GetData(i + 1);
                if (data != null)
                {
                    SignState state = SignState.None;
                    bool hadGet = UserDataManager.Instance.UserCurrencyData.IsSignRewardGet(data.Id, SignType.SevenDay);
                    if (hadGet)
                    {
                        // Despite its name, this flag marks that the previous day was claimed. It
                        // makes the next unclaimed day a candidate.
                        haveNoGet = true;
                        state = SignState.HadGet;
                    }
                    else if (haveNoGet || data.Id == 1)
                    {
                        if (!hadGetToady)
                        {
                            currentCount = i;
                            state = SignState.CanGet;
                            haveNoGet = false;
                        }
                    }
                    m_RewardItem[i].RefreshItem(this, data, state);
                }
            }

            // This scrolls only when the claimable row index is above 1, by 177 for each index
            // past the first. Index 3, for example, gives 354.
            if (currentCount > 1)
            {
                m_Content.anchoredPosition = new Vector2(0, (currentCount - 1) * 177);
            }
        }

        public void OnRewardClick(SevenDayRewardData data)
        {
            //宝箱奖励领取
            int currentId = data.Id;

            bool hadGet = UserDataManager.Instance.UserCurrencyData.IsSignRewardGet(currentId, SignType.SevenDay);
            bool hadGetToady = UserDataManager.Instance.UserInfoData.HadGetSevenDayRewardToady;
            // These checks repeat the display rules, so a claim always needs an unclaimed day, no
            // claim today, and either day 1 or a claimed previous day.
            if (!hadGet && !hadGetToady)
            {
                //此id没有领取且今天没有领取
                if (currentId == 1)
                {
                    GetReward(data);
                }
                else
                {
                    bool hadGetPrev = UserDataManager.Instance.UserCurrencyData.IsSignRewardGet(currentId - 1, SignType.SevenDay);
                    if (hadGetPrev)
                    {
                        GetReward(data);
                    }
                }
            }
        }

        private void GetReward(SevenDayRewardData data)
        {
            // The claim is recorded and written to file before the items are granted, the badge is
            // updated and the rows are redrawn.
            UserDataManager.Instance.UserCurrencyData.GetSignReward(data.Id, SignType.SevenDay);
            UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
            UserDataManager.Instance.AddItem(data.Reward);
            GameUIManager.Instance.OpenGetRewardPanel(data.Reward, false);
            GameUIManager.Instance.RefreshNewMask(NewMaskType.SevenDayReward);
            RefreshPanel();
            GameAnalysisManager.Instance.SendGetActiveReward(ActiveType.SevenDayReward, data.Reward);
            GameAnalysisManager.Instance.SendGetActiveRewardEvent(ActiveType.SevenDayReward, data.Id);
        }
    }
}
