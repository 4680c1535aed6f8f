// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: the component's place on
// its GameObject, `enabled`, Invoke and coroutines. The player loop (Engine) makes the life-cycle
// calls (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) by reflection.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;
        internal bool _started;
        internal bool _enableSent;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject._transform; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

        internal override string GetName() { return _gameObject != null ? _gameObject.name : base.GetName(); }
        internal override void SetName(string value) { if (_gameObject != null) _gameObject.name = value; else base.SetName(value); }

        internal virtual bool isActiveAndEnabledOrPlain { get { return true; } }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(System.Type type) { return _gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; } }

        internal override bool isActiveAndEnabledOrPlain { get { return _enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Unlike Unity, the routine runs at once up to its first yield even when the GameObject is
        /// inactive. Unity logs an error for an inactive object and does not start the routine.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(routine); }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }

        public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, -1f); }

        /// <summary>
        /// Unlike Unity, a repeat rate of zero or less gives one call and no repeats here. Unity
        /// throws for a rate at or near zero.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Engine.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> _stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal IEnumerator _root;
        internal object _waitOn;
        internal int _yieldFrame;
        internal bool _done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool _isDone;
        public bool isDone { get { return _isDone; } }
    }
}
