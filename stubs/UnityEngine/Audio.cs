// Part of the stand-in for the Unity engine: AudioClip, AudioSource and AudioListener as data holders
// (no sound). A source plays from Play until Stop, or until its clip's length has passed unless it loops.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // A placeholder clip loaded by Resources lasts one second.
        public float length = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;

        private bool m_playing;
        private float m_startTime;

        public bool isPlaying
        {
            get
            {
                if (!m_playing || clip == null)
                {
                    return false;
                }
                return loop || Time.time - m_startTime < clip.length / Mathf.Abs(pitch);
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            m_playing = true;
            m_startTime = Time.time + delay;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }

        public void Stop()
        {
            m_playing = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }

        static AudioListener()
        {
            Host.Resetting += () =>
            {
                pause = false;
            };
        }
    }
}
