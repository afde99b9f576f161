using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The seven-day sign-in's days, each claimed or not, opened from the sign-in page.
    /// </summary>
    public class TotalSignInfoPanel : UIPanelBase
    {
        [SerializeField] private Text m_HadGetCount;

        public void InitPanel()
        {
            int count = 0;
            for (int id = 1; SevenDayRewardDataManager.Instance.GetData(id) != null; id++)
            {
                if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(id, SignType.SevenDay))
                {
                    count++;
                }
            }
            m_HadGetCount.text = count.ToString();
            ShowPanel(UIPanelType.None, true, true);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
