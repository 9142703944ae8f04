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
        float m_EndsAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying => m_Playing && (loop || Time.unscaledTime < m_EndsAt);

        public void Play()
        {
            m_Playing = clip != null;
            m_EndsAt = Time.unscaledTime + (clip != null ? clip.length : 0f);
        }

        public void Stop() { m_Playing = false; }

        public void PlayOneShot(AudioClip clip)
        {
            m_Playing = true;
            m_EndsAt = Mathf.Max(m_EndsAt, Time.unscaledTime + clip.length);
        }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }
}
