/*
 * Panel that compares local level, cash and coin against server values passed to Init and lets the
 * user choose a sync direction. Each button first opens a confirmation box. Only its OK callback
 * closes the box and calls UserDataManager. Button 1 copies server data to local, and button 2
 * copies local data to the server.
 */
using UnityEngine;
using UnityEngine.UI;

using Garvibex;
using PelviRio;

namespace Garvibex.UI
{
    public class SyncSocialPanel : UIPanelBase
    {
        #region RefreshContent
        public Text m_Content;
        public Text m_LocalLevel;
        public Text m_LocalCash;
        public Text m_LocalCoin;

        public Text m_WebLevel;
        public Text m_WebCash;
        public Text m_WebCoin;

        public Text m_Button1Text;
        public Text m_Button2Text;
        #endregion

        public void Init(int serverprogress, int servercoin, int servercash)
        {
            m_LocalLevel.text = UserDataManager.Instance.UserLevelData.CurrentLevelIndex.ToString();
            m_LocalCash.text = UserDataManager.Instance.UserCurrencyData.Cash.ToString();
            m_LocalCoin.text = UserDataManager.Instance.UserCurrencyData.Coin.ToString();

            // Server values are displayed exactly as passed in; Init reads nothing else for them.
            m_WebLevel.text = serverprogress.ToString();
            m_WebCoin.text = servercoin.ToString();
            m_WebCash.text = servercash.ToString();

            m_Button1Text.text = GameUtility.GetString(StringType.Download);
            m_Button2Text.text = GameUtility.GetString(StringType.Upload);
            // Every label is filled before ShowPanel, so the panel opens with its text already
            // set.
            ShowPanel(UIPanelType.SyncSocialPanel, true, false);
        }

        public void Close()
        {
            ClosePanel();
        }

        public void Button1Click()
        {
            GameUIManager.Instance.OpenConBox(StringType.SyncSocial_DownLoadTip, Button1Ok);
        }

        private void Button1Ok()
        {
            // The confirmation box closes before the download sync starts; Button2Ok follows the
            // same order for upload.
            GameUIManager.Instance.CloseConBox();
            UserDataManager.Instance.SyncWebToLocal();
        }

        public void Button2Click()
        {
            GameUIManager.Instance.OpenConBox(StringType.SyncSocial_UpLoadTip, Button2Ok);
        }

        private void Button2Ok()
        {
            GameUIManager.Instance.CloseConBox();
            UserDataManager.Instance.SyncLocalToWeb();
        }
    }
}
