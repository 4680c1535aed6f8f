// Stand-in for the Unity engine's GameObject: name, tag, active state, components and the
// life-cycle calls that adding a component or changing the active state makes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _keepOnLoad;

        /// <summary>
        /// Any string can be assigned here, unlike Unity, where setting a tag that is not defined
        /// in the tag manager throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Array.Empty<Type>())
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _isAsset = Engine.s_buildingAsset;
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (!_isAsset)
                Engine.Register(this);
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (_isAsset || _destroyed || !_activeSelf)
                    return false;
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
                return _transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            if (activeInHierarchy)
                Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return _components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go._activeSelf)
                return;
            foreach (Component c in go._components)
                if (!c._destroyed && c is T t)
                    list.Add(t);
            foreach (Transform child in go._transform._children)
                CollectInChildren(child.gameObject, includeInactive, list);
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            var before = Engine.ActiveStates(this);
            _activeSelf = value;
            Engine.ApplyActiveChanges(before);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in _components.ToArray())
                if (!c._destroyed && c.isActiveAndEnabledOrPlain)
                    Engine.CallMessage(c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in Engine.Roots())
                {
                    if (root.name != rootName || !root.activeInHierarchy)
                        continue;
                    if (slash < 0)
                        return root;
                    Transform t = root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                return null;
            }
            return Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined simply matches nothing and gives null in this stub, unlike
            // Unity, which throws for an undefined tag.
            return Engine.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }
    }
}
