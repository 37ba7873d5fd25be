// Stand-in for Unity's Animator (UnityEngine): parameters, layer weights and speed, plus a clip table the host fills.
// A trigger, or an int parameter set to a value ("ActionId=3"), starts its clip; the clip's events are sent as messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public class Animator : Behaviour
    {
        // One clip of the table: its length and the animation events (sorted by time).
        [Serializable]
        public class Clip
        {
            public string key;
            public float length;
            public float[] times;
            public string[] functions;
        }

        public float speed = 1f;
        public AnimatorCullingMode cullingMode;

        [SerializeField] List<Clip> _clips = new List<Clip>();  // serialized, so Instantiate copies it

        Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        Dictionary<string, int> _ints = new Dictionary<string, int>();
        Dictionary<string, float> _floats = new Dictionary<string, float>();
        Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        Clip _clip;         // the clip playing, or null
        float _clipTime;
        int _nextEvent;

        public string currentClip { get { return _clip != null ? _clip.key : null; } }

        // Host: key is a trigger name ("Attack1") or "Param=Value" for an int parameter ("ActionId=3").
        public void AddClip(string key, float length, params (float time, string function)[] events)
        {
            var sorted = events.OrderBy(e => e.time).ToArray();
            _clips.RemoveAll(c => c.key == key);
            _clips.Add(new Clip { key = key, length = length,
                times = sorted.Select(e => e.time).ToArray(), functions = sorted.Select(e => e.function).ToArray() });
        }

        public void SetTrigger(string name) { Play(name); }

        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { return _bools.TryGetValue(name, out bool v) && v; }

        public void SetInteger(string name, int value)
        {
            _ints[name] = value;
            Play(name + "=" + value);
        }
        public int GetInteger(string name) { return _ints.TryGetValue(name, out int v) ? v : 0; }

        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) { return _floats.TryGetValue(name, out float v) ? v : 0f; }

        public void SetLayerWeight(int layerIndex, float weight) { _layerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex)
        {
            return _layerWeights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f);
        }

        // Starts the clip of that key from its beginning, replacing the one playing; no clip, no change.
        void Play(string key)
        {
            Clip clip = _clips.Find(c => c.key == key);
            if (clip == null)
                return;
            _clip = clip;
            _clipTime = 0f;
            _nextEvent = 0;
        }

        // Advances the clip by scaled time * speed and sends the events passed, each once per play.
        internal override void EngineUpdate()
        {
            Clip clip = _clip;
            if (clip == null)
                return;
            _clipTime = Math.Min(_clipTime + Time.deltaTime * speed, clip.length);
            // An event handler may start another clip; then the rest of this one is dropped.
            while (_clip == clip && _nextEvent < clip.times.Length && clip.times[_nextEvent] <= _clipTime)
            {
                string function = clip.functions[_nextEvent++];
                gameObject.SendMessage(function, null, SendMessageOptions.DontRequireReceiver);
            }
            if (_clip == clip && _clipTime >= clip.length)
                _clip = null;
        }
    }
}
