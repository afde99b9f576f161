/*
 * Fills the settings panel from the stored user info and writes name and sound changes back to it.
 * Each change saves the info data to file. A sound change also asks the audio manager to reset the
 * background music.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Settings: the player's name (typed in its field) and id, and the sound switch.
    /// </summary>
    public class SettingPanel : UIPanelBase
    {
        [SerializeField] private Text m_Name;
        [SerializeField] private InputField m_NameInput;
        [SerializeField] private Text m_UDID;
        [SerializeField] private Toggle m_AudioToggle;

        public void InitPanel()
        {
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            m_Name.text = info.Name;
            m_UDID.text = info.UDID;
            m_AudioToggle.isOn = info.IsAudioOpen;
            ShowPanel(UIPanelType.SettingPanel, true, true);
        }

        /// <summary>
        /// The typed name becomes the player's, which messages and ranks show.
        /// </summary>
        public void OnChangeNameButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The input text is stored as typed, so an empty field gives an empty name.
            Singleton<UserDataManager>.Instance.UserInfoData.Name = m_NameInput.text;
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
            // The label is updated by hand because InitPanel reads the name only when the panel
            // opens.
            m_Name.text = m_NameInput.text;
        }

        public void OnAudioToggleChange(bool isopen)
        {
            // Receives the toggle's new value. The info is saved to file before the music is
            // reset.
            Singleton<UserDataManager>.Instance.UserInfoData.IsAudioOpen = isopen;
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
            Singleton<AudioManager>.Instance.ResetBackgroundMusic();
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
