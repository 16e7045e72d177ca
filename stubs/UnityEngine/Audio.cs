// Stand-in for Unity's UnityEngine.AudioSource / AudioListener (engine not available): nothing is heard; the source
// keeps its clip, volume, mute and loop, and plays for the clip's length on the game clock.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioBehaviour : Behaviour { }

    public class AudioSource : AudioBehaviour
    {
        float m_Volume = 1f;
        float m_StartedAt = -1f;
        float m_PlayedBefore;
        bool m_Paused;

        // the one-shot clips still sounding, with the time they end
        readonly List<KeyValuePair<AudioClip, float>> m_OneShots = new List<KeyValuePair<AudioClip, float>>();

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float pitch { get; set; } = 1f;

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        // how far into the clip it is
        public float time
        {
            get
            {
                if (clip == null) return 0f;
                float t = m_PlayedBefore + (m_StartedAt >= 0f ? Time.unscaledTime - m_StartedAt : 0f);
                return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length);
            }
        }

        // playing from Play until Stop or Pause, or until the clip has run out when it does not loop
        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                m_OneShots.RemoveAll(s => s.Value <= Time.unscaledTime);
                if (m_StartedAt < 0f) return m_OneShots.Count > 0;
                if (clip == null) return false;
                if (loop) return true;
                return m_PlayedBefore + (Time.unscaledTime - m_StartedAt) < clip.length || m_OneShots.Count > 0;
            }
        }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            m_PlayedBefore = 0f;
            m_StartedAt = Time.unscaledTime;
            m_Paused = false;
        }

        public void Pause()
        {
            if (m_StartedAt < 0f) return;
            m_PlayedBefore += Time.unscaledTime - m_StartedAt;
            m_StartedAt = -1f;
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            m_StartedAt = -1f;
            m_PlayedBefore = 0f;
            m_Paused = false;
            m_OneShots.Clear();
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            m_OneShots.Add(new KeyValuePair<AudioClip, float>(clip, Time.unscaledTime + clip.length));
        }
    }

    public class AudioListener : AudioBehaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
