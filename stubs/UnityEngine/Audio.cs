// Stands in for UnityEngine.AudioSource and AudioClip: no sound; the source keeps its clip.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length
        {
            get { return 0f; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
