// Engine stand-in: Unity's audio (AudioClip, AudioSource, AudioListener) as plain holders; nothing is heard.
// A source plays for its clip's length in unscaled time, unless it loops.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        int m_Samples;
        int m_Frequency;

        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_StartedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !loop && (clip == null || Time.unscaledTime - m_StartedAt >= clip.length))
                    m_Playing = false;
                return m_Playing;
            }
        }

        public void Play()
        {
            m_Playing = clip != null;
            m_StartedAt = Time.unscaledTime;
        }

        public void Stop() { m_Playing = false; }

        public void PlayOneShot(AudioClip clip) { }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }
}
