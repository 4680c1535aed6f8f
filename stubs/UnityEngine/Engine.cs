// The engine stand-in's own player loop (not a Unity API): it keeps the live objects, makes the
// life-cycle calls, runs coroutines, Invoke and destruction on a fixed 1/60 s frame, switches
// scenes, and gives the start and the tests their taps, back key, focus and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame adds exactly this much to the clock, whatever the real time taken. In Unity,
        /// the frame time follows the real frame rate.
        /// </summary>
        public const float kFrameTime = 1f / 60f;

        internal static bool s_buildingAsset;
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float due)> s_destroyQueue = new List<(Object, float)>();
        private static readonly List<Timer> s_timers = new List<Timer>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        private static (string name, AsyncOperation op)? s_pendingScene;
        private static bool s_quitRequested;
        private static bool s_focusAtLaunch;

        internal static float s_time;
        internal static int s_frame;
        internal static string s_activeScene = string.Empty;

        /// <summary>Exceptions the game's code threw inside life-cycle calls (logged as Unity does).</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static bool quit { get; private set; }

        private class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public Action action;
            public float due;
            public float repeat;
        }

        // ---------------------------------------------------------------- start, frames, input

        /// <summary>Drops every object and timer and starts the clock again: a fresh engine.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
                MarkDestroyed(go);
            s_objects.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_timers.Clear();
            s_pendingScene = null;
            s_quitRequested = false;
            s_focusAtLaunch = false;
            quit = false;
            s_time = 0f;
            s_frame = 0;
            s_activeScene = string.Empty;
            exceptions.Clear();
            Input.Clear();
            PlayerPrefs.Reload();
            Resources.ClearCache();
            Camera.ClearRegistry();
            Collider2D.ClearRegistry();
            StandInServices.Reset();
        }

        /// <summary>Opens the first scene at once, as the player does at launch; the app gains focus
        /// in the first frame, as Unity tells every behaviour.</summary>
        public static void LoadFirstScene(string sceneName)
        {
            SwitchScene(sceneName);
            s_focusAtLaunch = true;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !quit; ++i)
                Frame();
        }

        public static void RunSeconds(float seconds)
        {
            Step(Math.Max(1, (int)Math.Round(seconds / kFrameTime)));
        }

        /// <summary>Runs frames until the condition holds or the time runs out; says whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = s_time + maxSeconds;
            while (!quit && s_time < end)
            {
                if (condition())
                    return true;
                Frame();
            }
            return condition();
        }

        /// <summary>Taps the active object at this path (as GameObject.Find takes it, or a name under
        /// any root): a UI object gets "OnClick"; a world object with a 2D collider is touched on the
        /// screen at its position. Returns false if no such object is active.</summary>
        public static bool Tap(string path)
        {
            GameObject go = FindByPath(path);
            if (go == null)
            {
                Debug.Log("[tap] not found: " + path);
                return false;
            }
            Debug.Log("[tap] " + path);
            if (go.GetComponent<Collider2D>() != null && !HasMessage(go, "OnClick"))
            {
                Camera cam = Camera.main;
                Input.SetTap(cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position);
                return true;
            }
            go.SendMessage("OnClick");
            return true;
        }

        public static void PressBack()
        {
            Input.SetBack();
        }

        public static void Focus(bool focus)
        {
            Broadcast("OnApplicationFocus", focus);
        }

        public static void Pause(bool pause)
        {
            Broadcast("OnApplicationPause", pause);
        }

        /// <summary>Quits as the player does: OnApplicationQuit to every live behaviour, then the loop ends.</summary>
        public static void Quit()
        {
            if (quit)
                return;
            Broadcast("OnApplicationQuit", null);
            quit = true;
        }

        internal static void RequestQuit() { s_quitRequested = true; }

        /// <summary>Runs the action on a later frame, after the given game time (a service's answer).</summary>
        public static void Later(Action action, float seconds = 0f)
        {
            s_timers.Add(new Timer { action = action, due = s_time + Math.Max(seconds, kFrameTime), repeat = -1f });
        }

        public static GameObject FindByPath(string path)
        {
            if (path.Contains('#'))
                return FindIndexed(path.TrimStart('/').Split('/'));
            GameObject go = GameObject.Find(path);
            if (go != null)
                return go;
            foreach (GameObject root in Roots().ToArray())
            {
                if (!root.activeInHierarchy)
                    continue;
                Transform t = root.transform.Find(path.TrimStart('/'));
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            foreach (GameObject g in LiveObjects())
            {
                if (g.activeInHierarchy && PathOf(g).EndsWith("/" + path.TrimStart('/')))
                    return g;
            }
            return null;
        }

        /// <summary>A path whose parts may say "Name#n": the n-th (from 0) active object of that name there.</summary>
        private static GameObject FindIndexed(string[] parts)
        {
            IEnumerable<GameObject> level = Roots();
            GameObject found = null;
            foreach (string part in parts)
            {
                int hash = part.LastIndexOf('#');
                string name = hash < 0 ? part : part.Substring(0, hash);
                int index = hash < 0 ? 0 : int.Parse(part.Substring(hash + 1));
                found = level.Where(g => g.name == name && g.activeInHierarchy).ElementAtOrDefault(index);
                if (found == null)
                    return null;
                level = found.transform._children.Select(t => t.gameObject);
            }
            return found;
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform p = go.transform.parent; p != null; p = p.parent)
                path = p.gameObject.name + "/" + path;
            return path;
        }

        /// <summary>
        /// Unlike Unity's loop, this loop never sends FixedUpdate and runs no physics step. Unity
        /// calls FixedUpdate on its fixed timestep.
        /// </summary>
        private static void Frame()
        {
            if (s_pendingScene.HasValue)
            {
                var pending = s_pendingScene.Value;
                s_pendingScene = null;
                SwitchScene(pending.name);
                pending.op._isDone = true;
            }
            Input.BeginFrame();

            foreach (Component c in LiveComponents().ToArray())
            {
                if (!c._destroyed && c._awoken && !c._started && c.isActiveAndEnabledOrPlain && c.gameObject.activeInHierarchy)
                {
                    c._started = true;
                    Send(c, "Start");
                }
            }
            if (s_focusAtLaunch)
            {
                s_focusAtLaunch = false;
                Focus(true);
            }
            foreach (Component c in LiveComponents().ToArray())
            {
                if (!c._destroyed && c._started && c.isActiveAndEnabledOrPlain && c.gameObject.activeInHierarchy)
                    Send(c, "Update");
            }
            RunTimers();
            StepCoroutines(false);
            foreach (Component c in LiveComponents().ToArray())
            {
                if (!c._destroyed && c._started && c.isActiveAndEnabledOrPlain && c.gameObject.activeInHierarchy)
                    Send(c, "LateUpdate");
            }
            StepCoroutines(true);
            ProcessDestroyQueue();
            Input.EndFrame();
            s_time += kFrameTime;
            ++s_frame;
            if (s_quitRequested)
                Quit();
        }

        // ---------------------------------------------------------------- objects

        internal static void Register(GameObject go) { s_objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects() { return s_objects.Where(g => !g._destroyed); }

        internal static IEnumerable<GameObject> Roots() { return LiveObjects().Where(g => g.transform.parent == null); }

        internal static List<Component> LiveComponents()
        {
            var list = new List<Component>();
            foreach (GameObject go in s_objects.ToArray())
                if (!go._destroyed)
                    list.AddRange(go._components.Where(c => !c._destroyed));
            return list;
        }

        internal static void MakeLive(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject go in all)
            {
                go._isAsset = false;
                Register(go);
            }
            foreach (GameObject go in all)
                if (go.activeInHierarchy)
                    foreach (Component c in go._components.ToArray())
                        Activate(c);
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform._children)
                Collect(child.gameObject, all);
        }

        internal static void Activate(Component c)
        {
            if (c._destroyed || c.gameObject == null || !c.gameObject.activeInHierarchy)
                return;
            if (!c._awoken)
            {
                c._awoken = true;
                Send(c, "Awake");
            }
            if (!c._destroyed && !c._enableSent && c.isActiveAndEnabledOrPlain && c.gameObject.activeInHierarchy)
            {
                c._enableSent = true;
                Send(c, "OnEnable");
            }
        }

        private static void Deactivate(Component c)
        {
            if (c._enableSent)
            {
                c._enableSent = false;
                Send(c, "OnDisable");
            }
            if (c is MonoBehaviour mb)
                StopAllCoroutines(mb);
        }

        internal static List<(GameObject go, bool active)> ActiveStates(GameObject go)
        {
            var all = new List<GameObject>();
            Collect(go, all);
            return all.Select(g => (g, g.activeInHierarchy)).ToList();
        }

        internal static void ApplyActiveChanges(List<(GameObject go, bool active)> before)
        {
            foreach (var (go, wasActive) in before)
            {
                bool now = go.activeInHierarchy;
                if (now == wasActive || go._isAsset)
                    continue;
                foreach (Component c in go._components.ToArray())
                {
                    if (now)
                        Activate(c);
                    else
                        Deactivate(c);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b._gameObject == null || !b._gameObject.activeInHierarchy)
                return;
            if (b._enabled)
                Activate(b);
            else if (b._enableSent)
            {
                b._enableSent = false;
                Send(b, "OnDisable");
            }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            s_destroyQueue.Add((obj, s_time + t));
        }

        private static void ProcessDestroyQueue()
        {
            foreach (var entry in s_destroyQueue.ToArray())
            {
                if (entry.due <= s_time + kFrameTime * 0.5f)
                {
                    s_destroyQueue.Remove(entry);
                    DestroyNow(entry.obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
                return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g._components.ToArray())
                        Deactivate(c);
                foreach (GameObject g in all)
                    foreach (Component c in g._components.ToArray())
                        if (c._awoken)
                            Send(c, "OnDestroy");
                if (go.transform._parent != null)
                    go.transform._parent._children.Remove(go.transform);
                go.transform._parent = null;
                foreach (GameObject g in all)
                    MarkDestroyed(g);
                s_objects.RemoveAll(g => g._destroyed);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is ignored here, with no message. Unity logs an error and
                // leaves the Transform in place.
                if (c is Transform)
                    return;
                Deactivate(c);
                if (c._awoken)
                    Send(c, "OnDestroy");
                c._gameObject._components.Remove(c);
                c._destroyed = true;
                s_timers.RemoveAll(t => ReferenceEquals(t.owner, c));
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject g)
        {
            g._destroyed = true;
            foreach (Component c in g._components)
            {
                c._destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    s_timers.RemoveAll(t => ReferenceEquals(t.owner, mb));
                    s_coroutines.RemoveAll(co => ReferenceEquals(co._owner, mb));
                }
            }
        }

        // ---------------------------------------------------------------- messages

        private static bool HasMessage(GameObject go, string name)
        {
            return go._components.Any(c => FindMethod(c.GetType(), name)?.GetParameters().Length == 0);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null)
                    break;
            }
            s_methods[(type, name)] = found;
            return found;
        }

        internal static void Send(Component c, string name) { CallMessage(c, name, null); }

        internal static void CallMessage(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
                return;
            try
            {
                if (m.GetParameters().Length == 0)
                    m.Invoke(c, null);
                else
                    m.Invoke(c, new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
        }

        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        private static void Broadcast(string message, object arg)
        {
            foreach (Component c in LiveComponents().ToArray())
                if (!c._destroyed && c is MonoBehaviour && c._awoken)
                    CallMessage(c, message, arg);
        }

        // ---------------------------------------------------------------- Invoke and Later

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_timers.Add(new Timer { owner = owner, method = method, due = s_time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));
        }

        private static void RunTimers()
        {
            foreach (Timer t in s_timers.ToArray())
            {
                if (t.due > s_time + kFrameTime * 0.5f || !s_timers.Contains(t))
                    continue;
                if (t.repeat > 0f)
                    t.due += t.repeat;
                else
                    s_timers.Remove(t);
                if (t.action != null)
                {
                    try { t.action(); }
                    catch (Exception e) { Report(e); }
                }
                else if (t.owner != null)
                {
                    CallMessage(t.owner, t.method, null);
                }
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { _owner = owner, _root = routine };
            co._stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co._done = true;
            s_coroutines.Remove(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_coroutines.Where(c => ReferenceEquals(c._owner, owner) && ReferenceEquals(c._root, routine)).ToArray())
                StopCoroutine(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines.Where(c => ReferenceEquals(c._owner, owner)).ToArray())
                StopCoroutine(co);
        }

        private static void Advance(Coroutine co)
        {
            while (!co._done)
            {
                if (co._stack.Count == 0)
                {
                    co._done = true;
                    s_coroutines.Remove(co);
                    return;
                }
                IEnumerator top = co._stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co._done = true;
                    s_coroutines.Remove(co);
                    return;
                }
                if (!more)
                {
                    co._stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co._stack.Push(nested);
                    continue;
                }
                co._yieldFrame = s_frame;
                co._waitOn = current is WaitForSeconds w ? (object)(s_time + w._seconds) : current;
                return;
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co._done || !s_coroutines.Contains(co))
                    continue;
                if (co._owner == null || !co._owner.gameObject.activeInHierarchy)
                {
                    StopCoroutine(co);
                    continue;
                }
                object w = co._waitOn;
                bool ready;
                if (w is WaitForEndOfFrame)
                    ready = endOfFrame;
                else if (endOfFrame)
                    ready = false;
                else if (w is float due)
                    ready = s_time + kFrameTime * 0.5f >= due;
                else if (w is AsyncOperation op)
                    ready = op.isDone;
                else if (w is Coroutine other)
                    ready = other._done;
                else
                    ready = co._yieldFrame < s_frame;
                if (ready)
                    Advance(co);
            }
        }

        // ---------------------------------------------------------------- scenes

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            if (!PrefabBuilder.SceneExists(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            s_pendingScene = (name, op);
            return op;
        }

        private static void SwitchScene(string sceneName)
        {
            foreach (GameObject root in Roots().ToArray())
                if (!root._keepOnLoad)
                    DestroyNow(root);
            s_activeScene = sceneName;
            Debug.Log("[scene] " + sceneName);
            foreach (GameObject root in PrefabBuilder.BuildScene(sceneName))
                MakeLive(root);
        }
    }
}
