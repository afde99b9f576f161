/*
 * InitPanel stores the source panel type, pool and callback and picks the cost from the type;
 * OnBuyButtonClick later charges that cost and records the purchase under the same type. The two
 * calls must therefore run in that order on the same instance. The four-argument overload passes
 * pool 0, which only the HighLevelPanel case reads.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Buys one more play of a limited mode (wanted, week battle, a high-level pool) with cash, at
    /// the mode's price in the game config.
    /// A purchase raises the mode's bought-times count, which its panel adds to the plays left.
    /// </summary>
    public class BuyTimePanel : UIPanelBase
    {
        [SerializeField] private Text m_LeftBuyTime;
        [SerializeField] private Text m_CashCost;
        private int m_Cost;
        private UIPanelType m_FromType;
        private int m_HighLevelPool;
        private Callback m_SuccessCallBack;

        public void InitPanel(int hadbuytime, int canbuytime, UIPanelType type, Callback successcallback)
        {
            InitPanel(hadbuytime, canbuytime, 0, type, successcallback);
        }

        public void InitPanel(int hadbuytime, int canbuytime, int highlevelpool, UIPanelType type, Callback successcallback)
        {
            m_FromType = type;
            m_HighLevelPool = highlevelpool;
            m_SuccessCallBack = successcallback;
            // Types outside the listed cases leave m_Cost at the value from the previous
            // InitPanel, or at 0 on first use.
            switch (type)
            {
                case UIPanelType.HighLevelPanel:
                    m_Cost = GameConfigDataManager.Instance.HighLevelBuyTimeCost;
                    break;
                case UIPanelType.WantedPanel:
                case UIPanelType.WantedEndPanel:
                    m_Cost = GameConfigDataManager.Instance.WantedBuyTimeCost;
                    break;
                case UIPanelType.WeekBattlePanel:
                case UIPanelType.WeekBattleEndPanel:
                    m_Cost = GameConfigDataManager.Instance.WeekBattleBuyTimeCost;
                    break;
            }
            // Shows the plays still buyable over the limit: hadbuytime 1 and canbuytime 3 give
            // "2/3".
            m_LeftBuyTime.text = string.Format("{0}/{1}", canbuytime - hadbuytime, canbuytime);
            m_CashCost.text = m_Cost.ToString();
            ShowPanel(UIPanelType.BuyTimePanel, true, true);
        }

        public void OnBuyButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The panel closes before the cash check, so both the shortage panel and the success
            // path run with it already closed.
            ClosePanel();
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Cash < m_Cost)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
                return;
            }
            Singleton<UserDataManager>.Instance.AddCash(-m_Cost);
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            switch (m_FromType)
            {
                case UIPanelType.HighLevelPanel:
                    info.AddHighLevelBuyTime(m_HighLevelPool);
                    break;
                case UIPanelType.WantedPanel:
                case UIPanelType.WantedEndPanel:
                    info.WantedBuyTime++;
                    // On each purchase the two counters move by one in opposite directions.
                    info.WantedStartTime--;
                    break;
                case UIPanelType.WeekBattlePanel:
                case UIPanelType.WeekBattleEndPanel:
                    info.WeekBattleBuyTime++;
                    info.WeekBattleStartTime--;
                    break;
            }
            // The changed counters live in UserInfoData, so that data type is written to file
            // before the callback lets the caller refresh.
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
            if (m_SuccessCallBack != null)
            {
                m_SuccessCallBack();
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
