/*
 * Shows one row of a score leaderboard and holds the data behind it. RankItemData gathers a name,
 * a score string, a user id and a portrait from one of three sources: a friend record, the local
 * user's own score, or a world scoreboard entry. RankPanel sorts these, numbers them with SetRank
 * and hands them to its grid. RankItem displays the data with a medal image for ranks below four
 * and a number otherwise. It colours its listed sprites and texts purple for the local user's row
 * and brown for all other rows.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using System.Collections.Generic;
using PelviRio.UI;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex.UI
{
    public class RankItem : DragItem
    {
        public Text m_FriendRank;
        public Image m_RankImage;
        public GameObject m_RankObj;
        public Image m_FriendPortrait;
        public Image m_TargetIcon;
        public Text m_FriendName;
        public Text m_FriendScore;
        public Text m_ID;

        private RankItemData m_Data;

        public List<RewardItemSprite> m_WillChangeSprite = new List<RewardItemSprite>();
        public List<RewardItemText> m_WillChangeText = new List<RewardItemText>();

        /// <summary>
        /// Dropping the reference means the next InitItem always refreshes, even if it receives the
        /// object that was shown before.
        /// </summary>
        public override void ClearData()
        {
            m_Data = null;
        }


        /// <summary>
        /// Refresh runs only when a different data object arrives. A rank changed on the same
        /// object is not redrawn until Refresh is called directly.
        /// </summary>
        public override void InitItem(IDragItemData data)
        {
            var cardata = (RankItemData)data;
            if (cardata != m_Data)
            {
                m_Data = cardata;
                Refresh();
            }
        }

        /// <summary>
        /// The target icon is optional on the prefab. A null or empty name hides the icon, and the
        /// row data is then applied through the single-argument InitItem.
        /// </summary>
        public override void InitItem(IDragItemData data, string targetIconName)
        {
            if(m_TargetIcon != null)
            {
                if (string.IsNullOrEmpty(targetIconName))
                {
                    m_TargetIcon.enabled = false;
                }
                else
                {
                    m_TargetIcon.enabled = true;
                    m_TargetIcon.sprite = SpriteUtility.GetSprite(targetIconName);
                }
            }
            InitItem(data);
        }


        public override void Refresh()
        {
            if(m_Data != null)
            {
                m_FriendPortrait.sprite = m_Data.Portrait;
                m_FriendName.text = m_Data.Info.Name;
                // The id label is optional on the prefab and is filled only where one is assigned.
                if(m_ID != null)
                {
                    m_ID.text = string.Format("ID:{0}", m_Data.Data.UDID);
                }
                m_FriendRank.text = m_Data.Rank.ToString();
                m_FriendScore.text = m_Data.Data.Score;
                // Ranks 1 to 3 load a medal sprite, such as "RankPanel_Rank2" for rank 2, and hide
                // the number object. Rank 4 and above show the number instead. A rank never set
                // stays 0, which also takes the sprite branch.
                bool rankImage = m_Data.Rank < 4? true : false;
                m_RankImage.enabled = rankImage;
                m_RankObj.SetActive(!rankImage);
                if (rankImage)
                {
                    string spriteName = string.Format("RankPanel_Rank{0}", m_Data.Rank);
                    m_RankImage.sprite = SpriteUtility.GetSprite(spriteName);
                }

                // Only IsMy decides the colour scheme, so the local user's row is purple wherever
                // it sits in the list.
                UIRewardType type = m_Data.IsMy ? UIRewardType.Purple : UIRewardType.Brown;
                Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_WillChangeSprite, type);
                Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_WillChangeText, type);
            }
        }
    }


    public class RankItemData : System.IComparable,IDragItemData
    {
        private FriendInfo m_Info;
        private FriendScore m_Data;
        private Sprite m_Portrait;
        private int m_Rank;
        private bool m_IsMy;

        /// <summary>
        /// A friend row prefers the friend's social portrait and falls back to the icon index. IsMy
        /// stays false, and the rank is 0 until SetRank is called.
        /// </summary>
        public RankItemData(FriendInfo info, FriendScore data)
        {
            m_Info = info;
            m_Data = data;
            if (info.SocialPortrait != null)
            {
                m_Portrait = info.SocialPortrait;
            }
            else
            {
                m_Portrait = SpriteUtility.GetPortrait(info.IconIndex);
            }
        }

        /// <summary>
        /// Builds the local user's row from UserInfoData, converting the integer score to the
        /// string form that CompareTo parses back. It is always marked IsMy.
        /// </summary>
        public RankItemData(int myscore)
        {
            FriendInfo info = new FriendInfo();
            info.IconIndex = (int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
            info.Name = Singleton<UserDataManager>.Instance.UserInfoData.Name;
            m_Info = info;
            FriendScore data = new FriendScore();
            data.Score = myscore.ToString();
            data.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            m_Data = data;
            m_Portrait = Singleton<UserDataManager>.Instance.UserInfoData.GetMyPortrait();
            m_IsMy = true;
        }

        /// <summary>
        /// from scoreboard
        /// </summary>
        public RankItemData(UserScore score)
        {
            FriendInfo info = new FriendInfo();
            info.IconIndex = score.IconIndex;
            info.Name = score.Name;
            m_Info = info;
            FriendScore data = new FriendScore();
            data.Score = score.Score;
            data.UDID = score.UDID;
            m_Data = data;
            m_Portrait = Singleton<UserDataManager>.Instance.UserInfoData.GetUserPortrait(score.UDID, score.IconIndex);
            // A world entry counts as the local user's when its UDID matches the stored UDID. That
            // match turns the row purple.
            if(m_Data.UDID == Singleton<UserDataManager>.Instance.UserInfoData.UDID)
            {
                m_IsMy = true;
            }
            else
            {
                m_IsMy = false;
            }
           
        }

        public FriendInfo Info
        {
            get
            {
                return m_Info;
            }
        }

        public FriendScore Data
        {
            get
            {
                return m_Data;
            }
        }

        public Sprite Portrait
        {
            get
            {
                return m_Portrait;
            }
        }

        public int Rank
        {
            get
            {
                return m_Rank;
            }
        }

        /// <summary>
        /// is my,when used to world rank
        /// </summary>
        public bool IsMy
        {
            get
            {
                return m_IsMy;
            }
        }


        public void SetRank(int rank)
        {
            m_Rank = rank;
        }


        /// <summary>
        /// Sorts by score, highest first. For example, if this row has 500 and the other has 800,
        /// the result is 300, which is positive, so this row comes later. Both scores must parse as
        /// integers, and obj must be a RankItemData, or the call throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;
            var item = obj as RankItemData;
            result = int.Parse(item.Data.Score) - int.Parse(Data.Score);
            return result;
        }
    }
}
