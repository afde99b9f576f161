/*
 * Builds the leaderboard for one level, with a friends tab and a world tab. InitPanel records the
 * level id, subscribes once to the rank refresh event, fills the user's score label and grid, then
 * registers with the toggle. ToggleClick rebuilds the grid when the tab changes. The scores read
 * depend on the current level's type in GameManager: Wanted and WeekBattle use the user's event
 * scores, and every other type uses the per-level score. When score data is not yet available, a
 * loading image shows until a matching refresh event arrives.
 */
using UnityEngine;
using PelviRio.UI;
using PelviRio;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class RankPanel : MonoBehaviour,IToggleManager
    {
        public UGUI_Gird m_Gird;
        public Text m_Score;
        public GameObject m_LoadingImage;
        public ToggleManager m_Toggle;

        /// <summary>
        /// The level id and the selected tab are also the filter that incoming refresh events must
        /// match.
        /// </summary>
        private int m_RankLevelid;
        private RankType m_SelectType = RankType.Friend;
        /// <summary>
        /// Stops InitPanel from adding the handler twice when the panel is reused. UnRegistEvent
        /// does not reset it, and UnRegistEvent is called only from OnDestroy.
        /// </summary>
        private bool m_Registed = false;

        void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            if (!m_Registed)
            {
                m_Registed = true;
                Singleton<EventSystem>.Instance.RefreshRankHandler += RefreshRank;
            }
            
        }

        private void UnRegistEvent()
        {
            // Skips unsubscribing when the EventSystem instance is null during destruction.
            if(Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshRankHandler -= RefreshRank;
            }
            
        }

        /// <summary>
        /// Events for another level or for the tab that is not selected are ignored.
        /// </summary>
        private void RefreshRank(object obj,RefreshRankArg arg)
        {
            if(arg.Levelid == m_RankLevelid && arg.type == m_SelectType)
            {
                RefreshGird();
            }
        }


        public void InitPanel(int levelid)
        {
            RegistEvent();
            m_RankLevelid = levelid;
            // Every InitPanel resets to the friends tab, whichever tab was last viewed.
            m_SelectType = RankType.Friend;
            RefreshMyScore();
            RefreshGird();
            m_Toggle.Init(this);
            
        }

        /// <summary>
        /// An empty name leaves the icons as they are. Each grid item is cast to RankItem, and only
        /// the sprite is changed.
        /// </summary>
        public void SetRankItemsTargetIcon(string imgName)
        {
            if (string.IsNullOrEmpty(imgName)) return;
            for (int i = 0; i < m_Gird.Items.Count; i++)
            {
                var item = (RankItem)m_Gird.Items[i];
                if(item != null)
                {
                    item.m_TargetIcon.sprite = SpriteUtility.GetSprite(imgName);
                }
            }
        }

        /// <summary>
        /// WeekBattle scores are converted to int for display. The branch order matches
        /// RefreshGird, so the label and the user's row show the same number.
        /// </summary>
        public void RefreshMyScore()
        {
            int score = 0;
            var type = Singleton<GameManager>.Instance.CurrentLevelData.LevelType;
            if (type == LevelType.Wanted)
            {
                score = Singleton<UserDataManager>.Instance.UserInfoData.WantedScore;
            }
            else if(type == LevelType.WeekBattle)
            {
                score = (int)Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleWeekScore;
            }
            else
            {
                score = Singleton<UserDataManager>.Instance.UserLevelData.GetScoreByLevelid(m_RankLevelid);
            }
            m_Score.text = score.ToString();
        }

        /// <summary>
        /// Reads the user's score, clears the grid, then fills it for the selected tab. If the
        /// needed data is null, the grid stays empty and the loading image is shown instead.
        /// </summary>
        public void RefreshGird()
        {
            int myscore = 0;
            LevelType type = Singleton<GameManager>.Instance.CurrentLevelData.LevelType;
            if (type == LevelType.Wanted)
            {
                myscore = Singleton<UserDataManager>.Instance.UserInfoData.WantedScore;
            }
            else if (type == LevelType.WeekBattle)
            {
                myscore = (int)Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleWeekScore;
            }
            else
            {
                myscore = Singleton<UserDataManager>.Instance.UserLevelData.GetScoreByLevelid(m_RankLevelid);
            }

            m_Gird.ClearData();
            m_Gird.ClearItem();
            // The loading image is hidden up front, and only the two null-data branches turn it
            // back on.
            m_LoadingImage.SetActive(false);
            if (m_SelectType == RankType.Friend)
            {
                // With no friends, no friend scores are read, and the grid holds only the user's
                // row at rank 1.
                if (Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsUDID().Count > 0)
                {
                    List<FriendScore> data = null;
                    if (type == LevelType.Wanted)
                    {
                        data = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsWantedScore();
                    }
                    else if (type == LevelType.WeekBattle)
                    {
                        data = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsWeekBattleScore();
                    }
                    else
                    {
                        data = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsScore(m_RankLevelid);
                    }


                    if (data == null)
                    {
                        RefreshLoadingImage();
                    }
                    else
                    {
                        m_LoadingImage.SetActive(false);
                        m_Gird.ClearData();
                        List<RankItemData> list = new List<RankItemData>();
                        // The user's own row joins the friends before sorting, so it takes its
                        // place by score. For example, scores of 1200, 900 (the user) and 400 give
                        // ranks 1, 2 and 3. List.Sort is not stable, so rows with equal scores may
                        // appear in any order.
                        list.Add(new RankItemData(myscore));
                        for (int i = 0; i < data.Count; i++)
                        {
                            var info = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendInfoByUDID(data[i].UDID);
                            // Friend scores whose UDID has no friend info are left out of the
                            // list.
                            if (info != null)
                            {
                                list.Add(new RankItemData(info, data[i]));
                            }
                        }

                        list.Sort();
                        for (int i = 0; i < list.Count; i++)
                        {
                            list[i].SetRank(i + 1);
                            m_Gird.AddData(list[i]);
                        }
                        m_Gird.Validate();
                    }
                }
                else
                {
                    m_Gird.ClearData();
                    var item = new RankItemData(myscore);
                    item.SetRank(1);
                    m_Gird.AddData(item);
                    m_Gird.Validate();
                }           
            }
            else if(m_SelectType == RankType.World)
            {
                List<UserScore> data = null;
                // When there is no network, a message is shown, data stays null, and the code
                // below shows the loading image.
                if(Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.Rank_NoNetWork);
                }else if (type == LevelType.Wanted)
                {
                    data = Singleton<UserDataManager>.Instance.UserInfoData.GetWantedRank();
                }else if(type == LevelType.WeekBattle)
                {
                    data = Singleton<UserDataManager>.Instance.UserInfoData.GetWeekBattleRank();
                }
                else 
                {
                    data = Singleton<UserDataManager>.Instance.UserInfoData.GetRank(m_RankLevelid);

                }

                if (data == null)
                {
                    RefreshLoadingImage();
                }
                else
                {
                    m_LoadingImage.SetActive(false);
                    // Any server entry for the local user is removed, so the user appears exactly
                    // once, with the locally stored score.
                    data.RemoveAll((s) =>
                    {
                        return s.UDID == Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                    });

                    if(data.Count > 0)
                    {
                        bool added = false;
                        // Assumes the server list is highest first. The user goes before the first
                        // entry with a strictly lower score. For example, with 1000, 800 and 600
                        // and a score of 700, the user is inserted at index 2 and becomes rank 3.
                        // Ties place the user after equal scores.
                        for (int i = 0; i < data.Count; i++)
                        {
                            if(myscore > int.Parse(data[i].Score))
                            {
                                var userscore = new UserScore();
                                userscore.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                                userscore.IconIndex = (int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                                userscore.Name = Singleton<UserDataManager>.Instance.UserInfoData.Name;
                                userscore.Score = myscore.ToString();
                                data.Insert(i, userscore);
                                added = true;
                                break;
                            }
                        }

                        // A user who beats no entry is appended only when fewer than 30 entries
                        // remain. With 30 or more entries, the user's row is left out.
                        if(!added && data.Count < 30)
                        {
                            var userscore = new UserScore();
                            userscore.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                            userscore.IconIndex = (int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                            userscore.Name = Singleton<UserDataManager>.Instance.UserInfoData.Name;
                            userscore.Score = myscore.ToString();
                            //add to last
                            data.Add(userscore);
                        }
                    }
                    else
                    {
                        // An empty server list produces a grid holding only the user, at rank 1.
                        var userscore = new UserScore();
                        userscore.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                        userscore.IconIndex = (int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                        userscore.Name = Singleton<UserDataManager>.Instance.UserInfoData.Name;
                        userscore.Score = myscore.ToString();
                        data.Add(userscore);
                    }
                    
                    m_Gird.ClearData();
                    for (int i = 0; i < data.Count; i++)
                    {
                        // Ranks come from list position, not from the server, so they stay
                        // consecutive after the insertion.
                        var item = new RankItemData(data[i]);
                        item.SetRank(i + 1);
                        m_Gird.AddData(item);
                    }
                    m_Gird.Validate();
                }
                                
            }
        }


        private void RefreshLoadingImage()
        {
            m_LoadingImage.SetActive(true);
        }

        /// <summary>
        /// The toggle index is cast directly to RankType. Clicking the tab that is already selected
        /// does not rebuild the grid.
        /// </summary>
        public void ToggleClick(int index)
        {
            RankType type = (RankType)index;
            if(type != m_SelectType)
            {
                m_SelectType = type;
                RefreshGird();
            }
        }

        public void OnAddFriendButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenAddFriendPanel();
        }

    }
}
