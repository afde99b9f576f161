/*
 * Debug panel whose button handlers call straight into the game's singletons. They show device and
 * server-time state, shift the debug clock, and grant items, currency and energy. Others unlock
 * levels, toggle language and jump to scenes. InitPanel fills the read-only text fields and then
 * shows the panel. ChangeSystemTime reruns RefreshTime after each clock shift so the displayed
 * times follow DebugTime. The panel holds two pages side by side, switched by sliding its own
 * transform along X.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using HedgehogTeam.EasyTouch;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{

    public class DEBUGPanel : UIPanelBase
    {
        public InputField m_TimeInput;

        public Text m_RunTime;
        public Text m_StartTime;
        public Text m_NowTime;
        public Text m_NetTime;

        public Text m_SocialId;
        public Text m_UDID;

        public InputField m_ItemIdInput;

        public InputField m_LevelIndexInput;

        public void InitPanel()
        {
            RefreshTime();
            m_SocialId.text = string.Format("type:{0},Id:{1}", UserDataManager.Instance.UserInfoData.Socialtype.ToString(), UserDataManager.Instance.UserInfoData.SocialUDID);
            m_UDID.text = " UDID: " + UserDataManager.Instance.UserInfoData.UDID;
            ShowPanel(UIPanelType.None, true, true);
        }

        private void RefreshTime()
        {
            double runtime = TimeManager.Instance.GetDeviceRunTime();
            TimeSpan ts = new TimeSpan(0, 0, (int)runtime);
            // Runtime is truncated to whole seconds for the TimeSpan. Hours come from rounding
            // TotalHours, while minutes and seconds are components, so 3725 s shows 1:2:5 followed
            // by the raw seconds value.
            m_RunTime.text = string.Format("系统运行时间:{0}:{1}:{2}   Sec:{3}", Math.Round(ts.TotalHours), ts.Minutes, ts.Seconds, runtime);
            string starttimestamp = UserDataManager.Instance.UserInfoData.GetDeviceStartTime();
            DateTime starttime = TimeManager.Instance.GetTime(starttimestamp);
            m_StartTime.text = string.Format("系统开机时间{0}    TimeStamp:{1}", starttime, starttimestamp);
            m_NowTime.text = TimeManager.Instance.GetTimeNow().ToString();
            // Only reports whether a server time has been received, not its value.
            if (TimeManager.Instance.HadServerTime())
            {
                m_NetTime.text = "已获取到网络时间";
            }
            else
            {
                m_NetTime.text = "未获取到网络时间";
            }
        }

        public void ChangeSystemTime()
        {
            // Empty input is ignored; text that int.Parse rejects lands in the catch and shows an
            // error message without changing the clock.
            if (!string.IsNullOrEmpty(m_TimeInput.text))
            {
                try
                {
                    int inputtimevalue = int.Parse(m_TimeInput.text);
                    // The offset accumulates: starting from 0, entering 3600 then -600 leaves
                    // DebugTime at 3000.
                    TimeManager.Instance.DebugTime = TimeManager.Instance.DebugTime + inputtimevalue;
                    RefreshTime();
                }
                catch (Exception e)
                {
                    GameUIManager.Instance.ShowMessage("输入错误!");
                }
            }
        }

        public void GetItem()
        {
            if (!string.IsNullOrEmpty(m_ItemIdInput.text))
            {
                // Accepts "id" for one unit or "id|count", so "1001|5" adds five of item 1001;
                // input with more than one separator matches neither branch and adds nothing.
                string[] item = m_ItemIdInput.text.Split('|');
                if (item.Length == 1)
                {
                    int id = int.Parse(item[0]);
                    UserDataManager.Instance.AddItem(id, 1);
                }
                else if (item.Length == 2)
                {
                    int id = int.Parse(item[0]);
                    int itemnum = int.Parse(item[1]);
                    UserDataManager.Instance.AddItem(id, itemnum);
                }
            }
        }

        public void GetAllItem()
        {
            // Grants every entry in the item table through the single-argument AddItem overload,
            // once per entry.
            List<ItemData> alldatas = ItemDataManager.Instance.GetAllData();
            for (int i = 0; i < alldatas.Count; i++)
            {
                UserDataManager.Instance.AddItem(alldatas[i].Id);
            }
        }

        public void AddCash()
        {
            UserDataManager.Instance.AddCash(10000);
        }

        public void AddCoin()
        {
            UserDataManager.Instance.AddCoin(10000);
        }

        public void AddEnergy()
        {
            UserDataManager.Instance.AddEnergy(100);
        }

        public void AddDiCash()
        {
            UserDataManager.Instance.AddDivCash(10000);
        }

        public void PassAllLevel()
        {
            UserDataManager.Instance.UserLevelData.PassAllLevel();
        }

        public void AndroidBackButton()
        {
            PlatFormManager.Instance.OnAndroidReturnButtonClick();
        }

        public void WeekBattle()
        {
            // Zeroing both timestamps clears the weekly battle purchase and start records.
            UserDataManager.Instance.UserInfoData.WeekBattleBuyTime = 0;
            UserDataManager.Instance.UserInfoData.WeekBattleStartTime = 0;
        }

        public void SixBlockTypeButton()
        {
            UserDataManager.Instance.UserCharacterData.HeroGetAllBlock();
        }

        public void SetEn()
        {
            // Toggles between EN and SC; any other current language switches to EN.
            if (UserDataManager.Instance.UserInfoData.Language == LanguageType.EN)
            {
                UserDataManager.Instance.UserInfoData.Language = LanguageType.SC;
            }
            else
            {
                UserDataManager.Instance.UserInfoData.Language = LanguageType.EN;
            }
            // Fired after the language change so localized texts listening for it re-read their
            // strings.
            EventSystem.Instance.FireRefreshLocalizeEvent(this, null);
        }

        public void EnterFBExempleScene()
        {
            LevelManager.Instance.LoadLevel(Level.FBMain);
        }

        public void StartLevel()
        {
            if (!string.IsNullOrEmpty(m_LevelIndexInput.text))
            {
                int index = -1;
                // Non-numeric input is skipped silently here through TryParse.
                if (Int32.TryParse(m_LevelIndexInput.text, out index))
                {
                    // The index resolves to a list of level ids, which is handed whole to
                    // GameUIManager.StartLevel.
                    List<int> levelids = LevelDataManager.Instance.GetLevelIdsByIndex(index);
                    GameUIManager.Instance.StartLevel(levelids);
                }
            }
        }

        public void MemoryWarning()
        {
            GameManager.Instance.MemoryWarning();
        }

        public void OnPrevPage()
        {
            // Page one sits at local X 0 and page two at -800, and each slide takes 0.3 s.
            transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.InBack);
        }

        public void OnNextPage()
        {
            transform.DOLocalMoveX(-800, 0.3f).SetEase(Ease.InBack);
        }
    }
}
