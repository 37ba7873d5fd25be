// Stand-in for Unity's Time, Input and KeyCode (UnityEngine): the clock the frame loop advances, keys the host presses.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1f;

        public static float time { get { return (float)Engine._time; } }                 // scaled
        public static float deltaTime { get; internal set; }                              // scaled; fixedDeltaTime in FixedUpdate
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)Engine._realtime; } }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 with no setter, whereas Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float fixedUnscaledDeltaTime { get { return 0.02f; } }

        // 0 pauses time, WaitForSeconds, Invoke and FixedUpdate.
        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            _timeScale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _nextDown = new HashSet<KeyCode>(), _nextUp = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }

        public static void ResetInputAxes()
        {
            _held.Clear();
            _down.Clear();
            _up.Clear();
        }

        // Host: a key goes down or up. GetKey holds while it is down; GetKeyDown/GetKeyUp are true during the next Step.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && _held.Add(key))
                _nextDown.Add(key);
            else if (!down && _held.Remove(key))
                _nextUp.Add(key);
        }

        internal static void BeginFrame()
        {
            _down.UnionWith(_nextDown);
            _up.UnionWith(_nextUp);
            _nextDown.Clear();
            _nextUp.Clear();
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
        }

        internal static void Reset()
        {
            ResetInputAxes();
            _nextDown.Clear();
            _nextUp.Clear();
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Values run from 0 in this order rather than using Unity's numbers (in Unity, Space is 32
        /// and A is 97), so a cast between KeyCode and int differs.
        /// </summary>
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl
    }
}
