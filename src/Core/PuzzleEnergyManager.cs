/*
 * Holds the puzzle scene and its pan's core energy manager, both taken at construction, and a
 * public energy attack time of 0.8 seconds.
 */
using UnityEngine;

using PelviRio;


namespace Garvibex.Core
{
    public class PuzzleEnergyManager
    {
        private PuzzlePanScene m_panScene;
        private CoreEnergyManager m_coreEnergyManager;

        public float m_energyAttackTime = 0.8f;

        #region con/des tructor

        public PuzzleEnergyManager(PuzzlePanScene pan)
        {
            m_panScene = pan;
            m_coreEnergyManager = pan.Pan.EnergyManager;
        }

        #endregion
    }
}
