using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// End of a battle (UIPanelType.GameEndPanel) over the battle's last picture: the level and
    /// how it ended; retry opens the level again, exit goes back to the world, and a won level
    /// shares the picture of its board taken as the battle began ("passlevel").
    /// </summary>
    public class UIGameEndPanel : UIPanelBase
    {
        [SerializeField] private Text m_LevelTitle;
        [SerializeField] private Text m_EndType;
        [SerializeField] private RawImage m_Background;
        [SerializeField] private Button m_SharedButton;
        private LevelData m_LevelData;

        public void InitPanel(ShowGameEndArg arg, Texture2D bgtex)
        {
            m_LevelData = arg.data;
            m_LevelTitle.text = string.Format(GameUtility.GetString(StringType.LevelPanel_Title), GameUtility.GetLevelByLevelId(arg.data.Id));
            m_EndType.text = arg.type.ToString();
            m_Background.texture = bgtex;
            m_SharedButton.gameObject.SetActive(arg.type == Garvibex.Battle.GameEndType.Win);
            ShowPanelDirect(UIPanelType.GameEndPanel, false);
        }

        public void OnRetryButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
            Singleton<GameUIManager>.Instance.StartLevel(m_LevelData.Id);
        }

        public void OnSharedButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                PlatFormManager.Instance.ShareImgToWeChatMoments(Singleton<ScreenShotManager>.Instance.GetShotPath("passlevel"));
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NotHadUDID);
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
            LevelManager.Instance.LoadLevel(Level.World);
        }
    }
}
