using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// One character reward in the reward panel's list, with the panel's click callback.
    /// </summary>
    public class CharRewardItemData : IDragItemData
    {
        private UserCharRewardData m_Data;
        private Callback<UserCharRewardData> m_Callback;

        public CharRewardItemData(UserCharRewardData data, Callback<UserCharRewardData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }

        public UserCharRewardData Data
        {
            get { return m_Data; }
        }

        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Data);
            }
        }
    }
}
