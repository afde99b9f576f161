//*************************************************************************
//	创建日期:	2016-8-9 11:51
//	文件名称:	WantedItem.cs
//	说    明:	格斗情报列表Item
//*************************************************************************
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Holds one enemy entry for the grid. HadBeat controls the beaten mark, and FirstBeat chooses
    /// the first or normal reward.
    /// </summary>
    public class WantedItemData : IDragItemData
    {
        private WantedData m_Data;
        private bool m_HadBeat;
        private bool m_FirstBeat;
        private Callback<WantedData> m_Callback;

        public WantedItemData(WantedData data, bool hadbeat, bool firstbeat, Callback<WantedData> callback)
        {
            this.m_Data = data;
            this.m_HadBeat = hadbeat;
            this.m_FirstBeat = firstbeat;
            this.m_Callback = callback;
        }

        public WantedData Data
        {
            get { return m_Data; }
        }

        public bool HadBeat
        {
            get { return m_HadBeat; }
        }

        public bool FirstBeat
        {
            get { return m_FirstBeat; }
        }

        /// <summary>
        /// The callback may be null, as WantedEndPanel passes, and clicks then do nothing.
        /// </summary>
        public void OnClick()
        {
            if(m_Callback != null)
            {
                m_Callback(this.m_Data);
            }
        }
    }

	public class WantedItem : DragItem
	{
        public Image m_HadBeatImage;
        public AvatarRenderImage m_AvatarImage;
        public Text m_RewardTitle;
        public Image m_RewardIcon;
        public Text m_RewardCount;
        public Image m_LockEnemyImage;
        public Text m_LockEnemyText;

        private WantedItemData m_Data;
        public WantedItemData Data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// Drops the data and hides the avatar render. The next InitItem then always refreshes,
        /// since any new data differs from null.
        /// </summary>
        public override void ClearData()
        {
            this.m_Data = null;
            this.m_AvatarImage.HideRender(true);
        }

        /// <summary>
        /// Refreshes only when given a different data object; the same instance again leaves the
        /// item as it is.
        /// </summary>
        public override void InitItem(IDragItemData data)
        {
            WantedItemData wdata = (WantedItemData)data;

            if (wdata != this.m_Data)
            {
                this.m_Data = wdata;
                this.Refresh();
            }
        }

        /// <summary>
        /// A locked enemy hides the avatar and reward, shows the lock text with the enemy's
        /// NeedLevel, and turns off the beaten mark. An unlocked one shows the avatar, the beaten
        /// mark from HadBeat, and the first or normal reward title and drop. The icon and count are
        /// set only when the chosen drop is not null.
        /// </summary>
        public override void Refresh()
        {
            if (m_Data != null)
            {
                bool islock = m_Data.Data.IsEnemyLock();

                // 敌人锁定
                m_AvatarImage.enabled = !islock;
                m_RewardIcon.enabled = !islock;
                m_RewardCount.enabled = !islock;
                m_LockEnemyText.enabled = islock;
                m_LockEnemyImage.enabled = islock;

                if (islock)
                {
                    m_HadBeatImage.enabled = false;
                    m_RewardTitle.text = GameUtility.GetString(StringType.Wanted_LockEnemyName);
                    m_LockEnemyText.text = GameUtility.GetFormatString(StringType.Wanted_NewEnemyUnLockLevel, m_Data.Data.NeedLevel);
                }
                else
                {
                    m_HadBeatImage.enabled = m_Data.HadBeat;
                    this.m_AvatarImage.Init(new GameCharacterData(m_Data.Data.CharacterId));
                    m_RewardTitle.text = m_Data.FirstBeat ? GameUtility.GetString(StringType.Wanted_FirstReward) : GameUtility.GetString(StringType.Wanted_NormalReward);

                    UserItemData useritemdata = m_Data.FirstBeat ? m_Data.Data.FirstDrop : m_Data.Data.NormalDrop;

                    if (useritemdata != null)
                    {
                        m_RewardIcon.sprite = SpriteUtility.GetSprite(useritemdata.Data.ItemIcon);
                        m_RewardCount.text = useritemdata.Count.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the click to the item data, which calls its callback if one was given.
        /// </summary>
        public void OnClick()
        {
            if (m_Data != null)
            {
                m_Data.OnClick();
            }
        }
	}
}
