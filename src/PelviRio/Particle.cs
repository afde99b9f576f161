using UnityEngine;

namespace PelviRio
{
    /// <summary>
    /// Marks an effect made by ParticleFactory; where an object is wanted it stands for its
    /// GameObject.
    /// </summary>
    public class Particle : MonoBehaviour
    {
        public static implicit operator GameObject(Particle particle)
        {
            return particle != null ? particle.gameObject : null;
        }
    }
}
