// Stands in for UnityEngine.AudioSource and AudioClip: no sound; the source keeps its clip and playing state.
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

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
