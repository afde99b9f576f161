using PelviRio;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Refills energy, one every ReplySec seconds (the config's ReplyEnergyTime) up to MaxEnergy
    /// (that of the player's energy level), also for the time the game was closed or paused:
    /// UserDataManager saves when the last refill happened and how far the next one had come
    /// (LastTimer).
    /// </summary>
    public class EnergyManager : Singleton<EnergyManager>
    {
        private int ReplySec
        {
            get { return GameConfigDataManager.Instance.ReplyEnergyTime; }
        }

        private int MaxEnergy
        {
            get { return EnergyLvDataManager.Instance.GetSafeData(Singleton<UserDataManager>.Instance.UserCurrencyData.EnergyLv).MaxEnergy; }
        }

        private float m_LastTimer;
        private bool m_IsInit;

        /// <summary>
        /// Seconds counted towards the next refill.
        /// </summary>
        public float LastTimer
        {
            get
            {
                return m_LastTimer;
            }
        }

        public void Init()
        {
            m_IsInit = true;
            CountPassedTime();
        }

        public void OnGameResume()
        {
            if (m_IsInit)
            {
                CountPassedTime();
            }
        }

        void Update()
        {
            if (m_IsInit)
            {
                // A full bar has nothing to refill, so the next refill's count starts when
                // energy is spent.
                if (Singleton<UserDataManager>.Instance.UserCurrencyData.Energy >= MaxEnergy)
                {
                    m_LastTimer = 0;
                    return;
                }
                m_LastTimer += Time.deltaTime;
                if (m_LastTimer >= ReplySec)
                {
                    m_LastTimer -= ReplySec;
                    AddEnergy(1);
                }
            }
        }

        private void CountPassedTime()
        {
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            long passed = (long)Singleton<TimeManager>.Instance.GetTimeNowStamp() - (long)info.OnEnergyReplyTime + info.OnEnergyLastReplySec;
            if (passed < 0)
            {
                passed = 0;
            }
            m_LastTimer = passed % ReplySec;
            AddEnergy((int)(passed / ReplySec));
        }

        /// <summary>
        /// Adds at most what is missing to MaxEnergy; energy above it (bought or given) is kept.
        /// </summary>
        private void AddEnergy(int count)
        {
            int missing = MaxEnergy - (int)Singleton<UserDataManager>.Instance.UserCurrencyData.Energy;
            if (count > missing)
            {
                count = missing;
            }
            if (count > 0)
            {
                Singleton<UserDataManager>.Instance.AddEnergy(count, true, true);
            }
        }
    }
}
