// Stand-in for Unity's SceneManager, Scene (UnityEngine.SceneManagement) and AsyncOperation (UnityEngine): scenes are
// built by code the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        const int AsyncFrames = 5;

        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static string _active = "";
        static string _toLoad;
        static AsyncOperation _async;
        static string _asyncScene;
        static int _asyncFrames;

        // Host: build() makes the scene's root objects; their Awake/OnEnable run when it returns, in creation order.
        public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

        public static Scene GetActiveScene() { return new Scene { name = _active }; }

        // At the end of the frame.
        public static void LoadScene(string sceneName)
        {
            if (Known(sceneName))
                _toLoad = sceneName;
        }

        // progress rises to 1 over a few frames, then the scene loads at the end of that frame and isDone is set.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Known(sceneName))
                return null;
            _async = new AsyncOperation();
            _asyncScene = sceneName;
            _asyncFrames = 0;
            return _async;
        }

        static bool Known(string sceneName)
        {
            if (_scenes.ContainsKey(sceneName))
                return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
            return false;
        }

        internal static void EndOfFrame()
        {
            if (_async != null)
            {
                _async.progress = Math.Min(1f, ++_asyncFrames / (float)AsyncFrames);
                if (_asyncFrames >= AsyncFrames)
                {
                    AsyncOperation op = _async;
                    _async = null;
                    Load(_asyncScene);
                    op.isDone = true;
                }
            }
            if (_toLoad != null)
            {
                string name = _toLoad;
                _toLoad = null;
                Load(name);
            }
        }

        // Destroys every root object not kept by DontDestroyOnLoad (with OnDisable/OnDestroy), then builds the scene.
        static void Load(string name)
        {
            _active = name;
            foreach (GameObject go in Engine._objects.ToArray())
                if (go.IsLive && go.transform.parent is null && !go._dontDestroy)
                    Engine.DestroyNow(go, true);
            Engine.BeginDefer();
            try
            {
                _scenes[name]();
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
            finally
            {
                Engine.EndDefer();
            }
        }

        internal static void Reset()
        {
            _scenes.Clear();
            _active = "";
            _toLoad = null;
            _async = null;
        }
    }
}
