/*
 * Pairs a user item with a click callback. OnClick passes the item to the callback, or does
 * nothing if none was given.
 */
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// 周赛奖励数据类
    /// </summary>
    public class WeekBattleItemData : IDragItemData
    {
        private UserItemData m_Data;
        private Callback<UserItemData> m_Callback;
        
        public WeekBattleItemData(UserItemData data, Callback<UserItemData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }

        public UserItemData Data
        {
            get
            {
                return m_Data;
            }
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
