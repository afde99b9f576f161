/*
 * Builds an effect from a ParticleData row: it looks up the row, instantiates that row's
 * ParticleName asset under the parent, and gives the object a Particle component.
 */
using UnityEngine;
using Garvibex;

namespace PelviRio
{
    public static class ParticleFactory
    {
        /// <summary>
        /// Loads the effect of ParticleData row id under parent; null when the row is missing.
        /// </summary>
        public static Particle CreatParticle(int id, Transform parent)
        {
            ParticleData data = ParticleDataManager.Instance.GetData(id);
            if (data == null)
            {
                GameDebug.LogError("No particle data, id = " + id);
                return null;
            }
            // A failed asset load returns null without a log, unlike a missing row.
            GameObject go = AssetManager.Instance.LoadInstance(data.ParticleName, parent);
            if (go == null)
            {
                return null;
            }
            // Particle is added only when the prefab lacks one, so any non-null result carries it.
            Particle particle = go.GetComponent<Particle>();
            if (particle == null)
            {
                particle = go.AddComponent<Particle>();
            }
            return particle;
        }
    }
}
