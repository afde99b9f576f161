using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Grid row of one character reward: the reward, the character count it needs and its state;
    /// a click hands the row to the panel.
    /// </summary>
    public class CharRewardItem : DragItem
    {
        public RewardItem m_Reward;
        public Text m_NeedCount;
        public Text m_State;
        private CharRewardItemData m_Data;

        public override void InitItem(IDragItemData data)
        {
            m_Data = (CharRewardItemData)data;
            m_Reward.Init(m_Data.Data.Data.Reward);
            m_NeedCount.text = m_Data.Data.Data.NeedCount.ToString();
            m_State.text = m_Data.Data.Type.ToString();
        }

        public void OnClick()
        {
            if (m_Data != null)
            {
                m_Data.OnClick();
            }
        }
    }
}
