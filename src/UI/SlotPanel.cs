using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The slot event: its name, whether the current time window still has a play, and the play,
    /// once in each of the 14-17 h (1) and 19-22 h (10) windows, for one item of the event's
    /// ActiveArg2 list drawn at random.
    /// </summary>
    public class SlotPanel : UIPanelBase
    {
        [SerializeField] private Text m_ActiveName;
        [SerializeField] private GameObject m_CanPlay;
        private ActiveData m_Data;

        public void InitPanel()
        {
            m_Data = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.Slot);
            m_ActiveName.text = m_Data != null ? m_Data.ActiveName : string.Empty;
            m_CanPlay.SetActive(Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.Slot));
            ShowPanel(UIPanelType.SlotPanel, true, true);
        }

        /// <summary>
        /// Outside the windows, or a second time in one, nothing is played.
        /// </summary>
        public void OnPlayClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            DateTime now = Singleton<TimeManager>.Instance.GetTimeNow();
            int slotType = 0;
            if (now.Hour >= 14 && now.Hour < 17)
            {
                slotType = 1;
            }
            else if (now.Hour >= 19 && now.Hour < 22)
            {
                slotType = 10;
            }
            if (m_Data == null || slotType == 0 || slotType <= Singleton<UserDataManager>.Instance.UserInfoData.GetSlotType())
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.UnOpen);
                return;
            }
            Singleton<UserDataManager>.Instance.UserInfoData.SetSlotType(slotType);
            List<UserItemData> rewards = ItemDataManager.ParseItemList(m_Data.ActiveArg2);
            UserItemData reward = rewards[UnityEngine.Random.Range(0, rewards.Count)];
            Singleton<UserDataManager>.Instance.AddItem(reward);
            Singleton<GameUIManager>.Instance.OpenGetRewardPanel(reward, false);
            Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.Slot);
            m_CanPlay.SetActive(false);
            Singleton<GameAnalysisManager>.Instance.SendGetActiveReward(ActiveType.Slot, reward);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
