using PelviRio;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Plays the game's sounds and its background music, loaded by name from Resources/Audio.
    /// Nothing sounds while the player has sound switched off.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        private const string AudioPath = "Audio/";
        private const string ButtonClick = "Audio_ButtonClick";
        private AudioSource m_MusicSource;
        private AudioSource m_SoundSource;
        private AudioType m_BackgroundMusic = AudioType.None;

        private bool IsAudioOpen
        {
            get
            {
                return Singleton<UserDataManager>.Instance.UserInfoData.IsAudioOpen;
            }
        }

        /// <summary>
        /// Reports ready to GameManager, whose start-up goes on from there.
        /// </summary>
        public void Init()
        {
            if (m_MusicSource == null)
            {
                m_MusicSource = gameObject.AddComponent<AudioSource>();
                m_MusicSource.loop = true;
                m_SoundSource = gameObject.AddComponent<AudioSource>();
            }
            ResetBackgroundMusic();
            Singleton<GameManager>.Instance.InitAudioManagerCallBack();
        }

        public void Play(AudioType type)
        {
            Play(type.ToString(), null);
        }

        /// <summary>
        /// The end callback runs when the clip has played out, or at once when nothing plays.
        /// </summary>
        public void Play(string name, Callback endcallback)
        {
            AudioClip clip = null;
            if (IsAudioOpen && m_SoundSource != null)
            {
                clip = Resources.Load<AudioClip>(AudioPath + name);
                if (clip != null)
                {
                    m_SoundSource.PlayOneShot(clip);
                }
            }
            if (endcallback != null)
            {
                if (clip != null)
                {
                    Singleton<UnityTimer>.Instance.StartTimer(clip.length, endcallback);
                }
                else
                {
                    endcallback();
                }
            }
        }

        public void PlayButtonClick()
        {
            Play(ButtonClick, null);
        }

        public void PlayCharSound(string name)
        {
            Play(name, null);
        }

        public void ChangeBackgroundMusic(AudioType type)
        {
            if (m_BackgroundMusic != type)
            {
                m_BackgroundMusic = type;
                ResetBackgroundMusic();
            }
        }

        /// <summary>
        /// Starts the chosen music again, or stops it while sound is off or none is chosen.
        /// </summary>
        public void ResetBackgroundMusic()
        {
            if (m_MusicSource == null)
            {
                return;
            }
            if (IsAudioOpen && m_BackgroundMusic != AudioType.None)
            {
                m_MusicSource.clip = Resources.Load<AudioClip>(AudioPath + m_BackgroundMusic.ToString());
                m_MusicSource.Play();
            }
            else
            {
                m_MusicSource.Stop();
            }
        }
    }
}
