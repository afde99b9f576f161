using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// End of a battle (UIPanelType.GameEndPanel) over the battle's last picture: the level and
    /// how it ended; retry opens the level again, exit goes back to the world.
    /// </summary>
    public class UIGameEndPanel : UIPanelBase
    {
        [SerializeField] private Text m_LevelTitle;
        [SerializeField] private Text m_EndType;
        [SerializeField] private RawImage m_Background;
        private LevelData m_LevelData;

        public void InitPanel(ShowGameEndArg arg, Texture2D bgtex)
        {
            m_LevelData = arg.data;
            m_LevelTitle.text = string.Format(GameUtility.GetString(StringType.LevelPanel_Title), GameUtility.GetLevelByLevelId(arg.data.Id));
            m_EndType.text = arg.type.ToString();
            m_Background.texture = bgtex;
            ShowPanelDirect(UIPanelType.GameEndPanel, false);
        }

        public void OnRetryButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
            Singleton<GameUIManager>.Instance.StartLevel(m_LevelData.Id);
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
            LevelManager.Instance.LoadLevel(Level.World);
        }
    }
}
