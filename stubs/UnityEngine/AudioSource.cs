// Stand-in for the Unity engine's AudioSource: plays nothing aloud, but is "playing" for the clip's length.
namespace UnityEngine
{
    /// <summary>
    /// isPlaying is true from Play until the clip's length has passed on Time.time (for ever when
    /// looping), until Stop, or until the source is disabled. With playOnAwake it starts when enabled.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_audioClip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Mute;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private bool m_IgnoreListenerVolume;

        private bool _playing;
        private float _startTime;

        public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool ignoreListenerVolume { get { return m_IgnoreListenerVolume; } set { m_IgnoreListenerVolume = value; } }

        public bool isPlaying
        {
            get
            {
                if (!_playing || m_audioClip == null || !isActiveAndEnabled)
                    return false;
                return m_Loop || Time.time - _startTime < m_audioClip.length;
            }
        }

        /// <summary>Starts the clip from its beginning (as Unity: nothing without a clip or when disabled).</summary>
        public void Play()
        {
            if (m_audioClip == null || !isActiveAndEnabled)
                return;
            _playing = true;
            _startTime = Time.time;
        }

        public void Stop() { _playing = false; }

        private void OnEnable()
        {
            if (m_PlayOnAwake)
                Play();
        }

        private void OnDisable() { _playing = false; }
    }
}
