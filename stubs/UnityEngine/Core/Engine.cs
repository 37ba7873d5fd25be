// Stand-in for Unity's player loop (no Unity counterpart by this name): the frame order, the object lifecycle
// and the host's API (Step, Run, Reset, Prefab, Shutdown).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Fixed steps are always 0.02 s long here; in Unity the fixed loop steps by
        /// Time.fixedDeltaTime, so changing that value changes how often FixedUpdate runs.
        /// </summary>
        const double FixedStep = 0.02;

        internal static readonly List<GameObject> _objects = new List<GameObject>();   // creation order
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> _invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double due)> _destroyQueue = new List<(Object, double)>();
        static readonly List<MonoBehaviour> _pending = new List<MonoBehaviour>();   // Awake/OnEnable held back
        static int _deferDepth;
        internal static double _time, _realtime;
        static double _fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(Type, string), MethodInfo[]> _receivers = new Dictionary<(Type, string), MethodInfo[]>();

        // One frame of deltaTime seconds of unscaled time.
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            _time += Time.deltaTime;
            _realtime += deltaTime;
            Input.BeginFrame();

            Flush();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb._onEnabled && !mb._started && mb.IsLive)
                {
                    mb._started = true;
                    Message(mb, "Start");
                }
            }

            float frameDelta = Time.deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            // Catch-up has no cap: one 1 s frame at time scale 1 runs 50 fixed steps (0.02, 0.04 …
            // 1.00), while Unity limits the time a frame can add by Time.maximumDeltaTime, a third
            // of a second by default.
            while (_fixedTime + FixedStep <= _time + 1e-5)
            {
                _fixedTime += FixedStep;
                Broadcast("FixedUpdate");
                Physics.FixedStep();
            }
            Time.deltaTime = frameDelta;

            Broadcast("Update");
            RunCoroutines();
            RunInvokes();
            foreach (Component c in LiveComponents(true))
            {
                try
                {
                    c.EngineUpdate();
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }
            Broadcast("LateUpdate");

            for (int i = 0; i < _destroyQueue.Count; i++)
            {
                if (_destroyQueue[i].due <= _time)
                {
                    Object o = _destroyQueue[i].obj;
                    _destroyQueue.RemoveAt(i--);
                    DestroyNow(o, true);
                }
            }
            SceneManager.EndOfFrame();
            Input.EndFrame();
        }

        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            for (double t = 0; t < seconds - 1e-6; t += deltaTime)
                Step(deltaTime);
        }

        // For tests: forgets every object (no messages), scene, prefab, registration, time, input and the
        // PlayerPrefs in memory (their file stays; the save folder must be set again).
        public static void Reset()
        {
            foreach (GameObject go in _objects)
            {
                go._destroyed = true;
                foreach (Component c in go._components)
                    c._destroyed = true;
            }
            _objects.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroyQueue.Clear();
            _pending.Clear();
            _deferDepth = 0;
            _time = _realtime = _fixedTime = 0;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
        }

        // A GameObject that is an asset: outside every scene, never gets lifecycle calls, kept across loads.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { _prefab = true };
        }

        // The app closes: OnDisable/OnDestroy for every live object, then PlayerPrefs.Save().
        public static void Shutdown()
        {
            // No OnApplicationQuit message is sent; Unity sends it before the OnDisable and
            // OnDestroy calls of quitting.
            foreach (GameObject go in _objects.ToArray())
                if (go.IsLive && go.transform._parent is null)
                    DestroyNow(go, true);
            PlayerPrefs.Save();
        }

        // Components of type T on active live objects (enabled, when a Behaviour).
        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (Component c in LiveComponents(true))
                if (c is T t)
                    yield return t;
        }

        internal static IEnumerable<Component> LiveComponents(bool enabledOnly)
        {
            foreach (GameObject go in ActiveObjects())
                for (int i = 0; i < go._components.Count; i++)
                    if (!enabledOnly || go._components[i] is not Behaviour b || b._enabled)
                        yield return go._components[i];
        }

        // Index loops: objects created meanwhile are appended; removal happens only at the end of a frame.
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            for (int i = 0; i < _objects.Count; i++)
                if (_objects[i].IsLive && _objects[i].activeInHierarchy)
                    yield return _objects[i];
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (Component c in LiveComponents(true))
                if (c is MonoBehaviour mb)
                    list.Add(mb);
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb._started && mb._onEnabled && mb.IsLive)
                    Message(mb, message);
        }

        // ---- Lifecycle ----

        internal static void BeginDefer() { _deferDepth++; }

        internal static void EndDefer()
        {
            if (--_deferDepth == 0)
                Flush();
        }

        static void Flush()
        {
            while (_deferDepth == 0 && _pending.Count > 0)
            {
                MonoBehaviour[] batch = _pending.ToArray();
                _pending.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb._queued = false;
                    SyncNow(mb);
                }
            }
        }

        // Brings a MonoBehaviour's Awake/OnEnable/OnDisable up to date with its object's state (held back
        // while a scene is built or a copy made).
        internal static void Sync(Component c)
        {
            if (c is not MonoBehaviour mb)
                return;
            if (_deferDepth == 0)
                SyncNow(mb);
            else if (!mb._queued)
            {
                mb._queued = true;
                _pending.Add(mb);
            }
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
                Sync(c);
            foreach (Transform child in go.transform._children.ToArray())
                SyncTree(child._go);
        }

        static void SyncNow(MonoBehaviour mb)
        {
            if (!mb.IsLive)
                return;
            if (mb._go.activeInHierarchy && !mb._awoken)
            {
                mb._awoken = true;
                Message(mb, "Awake");
            }
            bool on = mb.IsLive && mb._enabled && mb._go.activeInHierarchy;
            if (on && !mb._onEnabled)
            {
                mb._onEnabled = true;
                Message(mb, "OnEnable");
            }
            else if (!on && mb._onEnabled)
            {
                mb._onEnabled = false;
                Message(mb, "OnDisable");
            }
            if (!mb._go.activeInHierarchy)
                StopAll(mb);
        }

        static void StopAll(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            _invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (!Object.IsNull(obj))
                _destroyQueue.Add((obj, _time + delay));
        }

        // Destroys now: OnDisable and OnDestroy (when messages), then the object is null.
        internal static void DestroyNow(Object obj, bool messages)
        {
            if (Object.IsNull(obj))
                return;
            if (obj is GameObject go)
            {
                if (messages)
                    foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                        EndLife(mb);
                go.transform.Attach(null);
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                {
                    t._go._destroyed = true;
                    _objects.Remove(t._go);
                    foreach (Component c in t._go._components)
                        Kill(c);
                }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (messages && c is MonoBehaviour mb)
                    EndLife(mb);
                c._go._components.Remove(c);
                Kill(c);
            }
            else
                obj._destroyed = true;
        }

        static void EndLife(MonoBehaviour mb)
        {
            if (mb._onEnabled)
            {
                mb._onEnabled = false;
                Message(mb, "OnDisable");
            }
            if (mb._awoken && !mb._destroyed)
                Message(mb, "OnDestroy");
        }

        static void Kill(Component c)
        {
            c._destroyed = true;
            if (c is MonoBehaviour mb)
                StopAll(mb);
        }

        // ---- Coroutines and Invoke ----

        static void RunCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
                if (!c._done && c.Ready)
                    c.Advance();
            _coroutines.RemoveAll(c => c._done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            _invokes.Add((owner, method, _time + delay));
        }

        static void RunInvokes()
        {
            var due = _invokes.FindAll(i => i.due <= _time + 1e-5);
            _invokes.RemoveAll(i => i.due <= _time + 1e-5);
            foreach (var i in due)
            {
                if (!i.owner.IsLive)
                    continue;
                MethodInfo m = FindMethod(i.owner.GetType(), i.method);
                if (m != null)
                    Call(i.owner, m, null);
                else
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---- Messages (any access, inherited private ones too; looked up once per type) ----

        internal static void Message(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null)
                Call(mb, m, null);
        }

        // The parameterless method of that name, the most derived first.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo m))
                return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            return _methods[(type, name)] = m;
        }

        // The methods of that name taking at most one argument, the most derived first.
        internal static MethodInfo[] FindReceivers(Type type, string name)
        {
            if (_receivers.TryGetValue((type, name), out MethodInfo[] found))
                return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1)
                        list.Add(m);
            return _receivers[(type, name)] = list.ToArray();
        }

        // A script's exception is printed (as Unity's console does) and the frame goes on.
        // A method returning IEnumerator (e.g. Start) runs as a coroutine.
        internal static void Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try
            {
                if (m.Invoke(target, args) is IEnumerator routine)
                    target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e)
        {
            string trace = string.Join(Environment.NewLine, Array.FindAll((e.StackTrace ?? "").Split(Environment.NewLine),
                line => !line.Contains(" System.Reflection.")));
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + trace);
        }
    }
}
