// Stand-in for Unity's Component, Behaviour, MonoBehaviour, Coroutine, YieldInstruction and WaitForSeconds (UnityEngine).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;

        /// <summary>
        /// A destroyed component still returns its object here, because destruction never clears
        /// _go; in Unity, reading gameObject from a destroyed component throws
        /// MissingReferenceException.
        /// </summary>
        public GameObject gameObject { get { return _go; } }
        public Transform transform { get { return _go.transform; } }
        public string tag { get { return _go.tag; } set { _go.tag = value; } }

        internal bool IsLive { get { return !_destroyed && _go is not null && _go.IsLive; } }

        public T GetComponent<T>() { return _go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return _go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { _go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { _go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { _go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { _go.SendMessage(methodName, value, options); }

        // Called once a frame, after Update and coroutines, while the object is active (and, for a Behaviour, enabled).
        internal virtual void EngineUpdate() { }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        // Fires OnEnable/OnDisable on a MonoBehaviour of an active object.
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                Engine.Sync(this);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && _go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _onEnabled, _started, _queued;

        // Runs at once to the first yield. Refused (as Unity) while the object is inactive.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                return null;
            if (!IsLive || !_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine._coroutines.Add(c);
            c.Advance();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine(m.Invoke(this, null) as IEnumerator);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine._owner, this))
                routine._done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine._coroutines)
                if (ReferenceEquals(c._owner, this))
                    c._done = true;
        }

        // Calls the method after time seconds of scaled time.
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    // A running coroutine. Each yield waits at least to the next frame: null one frame, WaitForSeconds scaled time,
    // a Coroutine or IEnumerator until it ends, an AsyncOperation until it is done.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        readonly IEnumerator _routine;
        internal bool _done;
        object _wait;
        int _frame;
        double _until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }

        internal bool Ready
        {
            get
            {
                if (Time.frameCount < _frame)
                    return false;
                if (_wait is WaitForSeconds)
                    return Engine._time >= _until - 1e-5;
                if (_wait is Coroutine c)
                    return c._done;
                if (_wait is AsyncOperation op)
                    return op.isDone;
                return true;
            }
        }

        internal void Advance()
        {
            bool more;
            try
            {
                more = _routine.MoveNext();
            }
            catch (System.Exception e)
            {
                Engine.Report(e);
                more = false;
            }
            if (!more || _done)
            {
                _done = true;
                return;
            }
            _wait = _routine.Current;
            _frame = Time.frameCount + 1;
            if (_wait is WaitForSeconds w)
                _until = Engine._time + w._seconds;
            else if (_wait is IEnumerator nested)
                _wait = _owner.StartCoroutine(nested);
        }
    }
}
