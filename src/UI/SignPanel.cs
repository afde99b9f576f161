using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Sign-in page of the events panel: the event's name, the signs taken so far and today's
    /// sign, taken once a day for the event's reward (its ActiveArg2 item list).
    /// </summary>
    public class SignPanel : BaseActiveUI
    {
        [SerializeField] private Text m_ActiveName;
        [SerializeField] private GameObject m_CanSign;
        [SerializeField] private Text m_SignCount;
        private ActiveData m_Data;

        public override void InitPanel(ActivePanel manager, ActiveData activedata)
        {
            m_Data = activedata;
            m_ActiveName.text = activedata.ActiveName;
            RefreshPanel();
        }

        private void RefreshPanel()
        {
            m_CanSign.SetActive(Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.Sign));
            m_SignCount.text = Singleton<UserDataManager>.Instance.UserCurrencyData.GetSignCount(SignType.Daily).ToString();
        }

        /// <summary>
        /// Today's sign; a second one the same day gives nothing.
        /// </summary>
        public void OnSignClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
            if (m_Data != null && currency.IsHadSign())
            {
                currency.GetSignReward(currency.GetSignCount(SignType.Daily) + 1, SignType.Daily);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                List<UserItemData> reward = ItemDataManager.ParseItemList(m_Data.ActiveArg2);
                Singleton<UserDataManager>.Instance.AddItem(reward);
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(reward, false);
                Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.Sign);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.Sign);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.DailyTask);
                RefreshPanel();
                Singleton<GameAnalysisManager>.Instance.SendGetActiveReward(ActiveType.Sign, reward);
            }
        }
    }
}
