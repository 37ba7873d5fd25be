// Stand-in for Unity's AudioSource, AudioClip and AudioListener (UnityEngine): no sound; a source records the last clip
// played and is "playing" for the clip's length (a looped Play until Stop).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;  // seconds; the host may set it
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public AudioClip lastClip { get; private set; }  // host/tests: the last clip played

        bool _playing;
        bool _looping;
        float _timeLeft;

        public bool isPlaying { get { return _playing && isActiveAndEnabled; } }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            Begin(clip);
            _looping = loop;
            _timeLeft = clip.length;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            Begin(clip);
            _timeLeft = System.Math.Max(_timeLeft, clip.length);
        }

        public void Stop()
        {
            _playing = false;
            _looping = false;
            _timeLeft = 0f;
        }

        void Begin(AudioClip played)
        {
            lastClip = played;
            _playing = true;
        }

        internal override void EngineUpdate()
        {
            if (!_playing || _looping)
                return;
            _timeLeft -= Time.deltaTime;
            if (_timeLeft <= 0f)
                Stop();
        }
    }
}
