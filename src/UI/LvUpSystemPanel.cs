using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The hero's learning: the block being learned and the minutes done of those it needs. It
    /// refreshes each time it is shown.
    /// </summary>
    public class LvUpSystemPanel : UIPanelBase
    {
        [SerializeField] private Text m_LearnBlock;
        [SerializeField] private Text m_LearnTime;

        public override void ShowPanelDirect(UIPanelType type = UIPanelType.Base, bool NeedMask = false)
        {
            HeroData hero = Singleton<UserDataManager>.Instance.UserCharacterData.HeroData;
            m_LearnBlock.text = hero.InProgressLearnBlock.ToString();
            HeroLvUpData data = HeroLvUpDataManager.Instance.GetDataByBlockType(hero.InProgressLearnBlock);
            if (hero.InProgressLearnBlock != LearnBlockType.None && data != null)
            {
                int needMin = (int)(data.NeedHour[(int)hero.LearnProgress] * 60);
                m_LearnTime.text = string.Format("{0}/{1}", (int)hero.NowMin, needMin);
            }
            else
            {
                m_LearnTime.text = string.Empty;
            }
            base.ShowPanelDirect(type, NeedMask);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
