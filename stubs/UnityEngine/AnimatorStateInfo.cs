// Stand-in for the Unity engine's AnimatorStateInfo.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly float m_Length;
        private readonly float m_NormalizedTime;

        internal AnimatorStateInfo(string name, float length, float normalizedTime)
        {
            m_Name = name ?? "";
            m_Length = length;
            m_NormalizedTime = normalizedTime;
        }

        /// <summary>True for the state's name or its full path on the base layer ("Base Layer.Name").</summary>
        public bool IsName(string name)
        {
            return name == m_Name || name == "Base Layer." + m_Name;
        }

        /// <summary>Seconds of the state (0 when it has no set length).</summary>
        public float length { get { return m_Length; } }

        /// <summary>Time in the state as a fraction of its length.</summary>
        public float normalizedTime { get { return m_NormalizedTime; } }
    }
}
