using System.Collections.Generic;
using PelviRio;
using UnityEngine;

namespace Garvibex.UI
{
    /// <summary>
    /// Page of the login reward event (loaded by the name "SpeLoginReward"): while the event is
    /// open its reward, the event's ActiveArg2 item list, is claimed once a day.
    /// </summary>
    public class SpeLoginRewardPanel : BaseActiveUI
    {
        public GameObject m_Button;
        private ActiveData m_Data;

        public override void InitPanel(ActivePanel manager, ActiveData activedata)
        {
            m_Data = activedata;
            m_Button.SetActive(UserDataManager.Instance.UserCurrencyData.IsSpeLoginRewardCanGet());
        }

        public void OnRewardClick()
        {
            AudioManager.Instance.PlayButtonClick();
            if (m_Data != null && UserDataManager.Instance.UserCurrencyData.IsSpeLoginRewardCanGet())
            {
                UserDataManager.Instance.UserCurrencyData.GetSpeLoginReward();
                UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
                List<UserItemData> reward = ItemDataManager.ParseItemList(m_Data.ActiveArg2);
                UserDataManager.Instance.AddItem(reward);
                GameUIManager.Instance.OpenGetRewardPanel(reward, false);
                GameUIManager.Instance.RefreshNewMask(NewMaskType.SpeLoginReward);
                m_Button.SetActive(false);
                GameAnalysisManager.Instance.SendGetActiveReward(ActiveType.SpeLoginReward, reward);
            }
        }
    }
}
