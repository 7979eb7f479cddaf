// Stand-in for UnityEngine.AudioSource: plays nothing, but keeps its clip and settings and "plays" for the
// clip's length in real (unscaled) frame time; a looping source plays until stopped.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool m_playing;
        float m_startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }

        float Elapsed { get { return Time.unscaledTime - m_startTime; } }

        public float time
        {
            get
            {
                float length = clip != null ? clip.length : 0;
                if (!m_playing || length <= 0)
                    return 0;
                return loop ? Mathf.Repeat(Elapsed, length) : Mathf.Min(Elapsed, length);
            }
            set { m_startTime = Time.unscaledTime - value; }
        }

        public bool isPlaying { get { return m_playing && clip != null && (loop || Elapsed < clip.length); } }

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }
}
