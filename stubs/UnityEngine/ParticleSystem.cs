// Stand-in for the Unity engine's ParticleSystem: emits nothing, but is alive for its duration.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Playing starts when the system is enabled (its object becomes active, with playOnAwake) or on
    /// Play; it is alive until duration seconds have passed on Time.time (for ever when looping),
    /// until Stop, or while its object is inactive it is not. IsAlive() also counts child systems.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 1f;
        [SerializeField] private bool m_Looping;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private Color m_StartColor = Color.white;

        private bool _playing;
        private float _startTime;

        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying
        {
            get
            {
                if (!_playing || gameObject == null || !gameObject.activeInHierarchy)
                    return false;
                return m_Looping || Time.time - _startTime < m_Duration;
            }
        }

        public bool isStopped { get { return !isPlaying; } }

        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            if (isPlaying)
                return true;
            if (withChildren && gameObject != null)
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                    if (!ReferenceEquals(ps, this) && ps.isPlaying)
                        return true;
            return false;
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            _playing = true;
            _startTime = Time.time;
            if (withChildren && gameObject != null)
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                    if (!ReferenceEquals(ps, this))
                        ps.Play(false);
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            _playing = false;
            if (withChildren && gameObject != null)
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                    if (!ReferenceEquals(ps, this))
                        ps.Stop(false);
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake)
            {
                _playing = true;
                _startTime = Time.time;
            }
        }

        private void OnDisable() { _playing = false; }

        /// <summary>The main settings; a view onto the system, so setting through a copy changes it.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal MainModule(ParticleSystem ps) { m_ParticleSystem = ps; }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(m_ParticleSystem.m_StartColor); }
                set { m_ParticleSystem.m_StartColor = value.color; }
            }

            public float duration
            {
                get { return m_ParticleSystem.m_Duration; }
                set { m_ParticleSystem.m_Duration = value; }
            }

            public bool loop
            {
                get { return m_ParticleSystem.m_Looping; }
                set { m_ParticleSystem.m_Looping = value; }
            }

            public bool playOnAwake
            {
                get { return m_ParticleSystem.m_PlayOnAwake; }
                set { m_ParticleSystem.m_PlayOnAwake = value; }
            }
        }

        /// <summary>A colour setting (only the one-colour form here).</summary>
        [Serializable]
        public struct MinMaxGradient
        {
            private Color m_Color;

            public MinMaxGradient(Color color) { m_Color = color; }

            public Color color { get { return m_Color; } set { m_Color = value; } }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }
}
