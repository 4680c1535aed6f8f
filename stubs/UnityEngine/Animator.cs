// Stand-in for the Unity engine's Animator: a current state by name, no animation curves.
namespace UnityEngine
{
    /// <summary>
    /// Enters its default state when enabled. The state can be set (Play or currentStateName). When a
    /// state length is given, the state runs that long on Time.time and then goes to the next state
    /// (as a transition on exit time would); with no length it stays.
    /// Description fields: m_DefaultState, m_StateLength, m_NextState.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        [SerializeField] private string m_DefaultState = "";
        [SerializeField] private float m_StateLength;
        [SerializeField] private string m_NextState = "";

        private string _state = "";
        private float _enteredAt;
        private bool _timed;

        /// <summary>The name of the state the base layer is in.</summary>
        public string currentStateName
        {
            get { Advance(); return _state; }
            set { Enter(value, false); }
        }

        public void Play(string stateName) { Enter(stateName, false); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            float length = _timed ? m_StateLength : 0f;
            float normalized = length > 0f ? (Time.time - _enteredAt) / length : 0f;
            return new AnimatorStateInfo(_state, length, normalized);
        }

        private void Enter(string state, bool timed)
        {
            _state = state ?? "";
            _enteredAt = Time.time;
            _timed = timed && m_StateLength > 0f;
        }

        private void Advance()
        {
            if (_timed && Time.time - _enteredAt >= m_StateLength)
                Enter(m_NextState, false);
        }

        private void OnEnable() { Enter(m_DefaultState, true); }
    }
}
