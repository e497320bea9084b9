// Stand-in for Unity's AudioSource and UnityEngine.Audio.AudioMixer, written for this project.
// There is no sound device: a source only keeps its play state and advances its time while it
// plays; a mixer only keeps the values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour, IFixedStep
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop, playOnAwake = true;
        float m_time;
        bool m_playing, m_paused;

        public bool isPlaying { get { return m_playing; } }
        /// <summary>Playback position in seconds, within the clip.</summary>
        public float time { get { return m_time; } set { m_time = Mathf.Clamp(value, 0f, clip != null ? clip.length : 0f); } }

        /// <summary>From the start when already playing or paused, else from the time set (0 after a stop).</summary>
        public void Play() { if (m_playing || m_paused) m_time = 0f; m_paused = false; m_playing = clip != null; }
        public void Pause() { if (m_playing) { m_playing = false; m_paused = true; } }
        public void UnPause() { if (m_paused) { m_paused = false; m_playing = clip != null; } }
        public void Stop() { m_playing = m_paused = false; m_time = 0f; }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() { Stop(); }

        // Sound runs in real time, whatever Time.timeScale is.
        void IFixedStep.FixedStep(float deltaTime)
        {
            if (!m_playing || !isActiveAndEnabled) return;
            if (clip == null) { Stop(); return; }
            m_time += Time.unscaledDeltaTime * pitch;
            if (m_time < clip.length) return;
            if (loop && clip.length > 0f) m_time %= clip.length; else Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_values = new Dictionary<string, float>();
        public AudioMixer(string name) { this.name = name; }
        public bool SetFloat(string name, float value) { m_values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_values.TryGetValue(name, out value); }
    }
}
