// Stand-in for Unity's ParticleSystem (UnityEngine): nothing is emitted; Play only marks it playing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true)
        {
            isPlaying = true;
            if (withChildren)
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                    child.isPlaying = true;
        }
    }
}
