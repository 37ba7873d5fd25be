// Stand-in for Unity's QueryTriggerInteraction (UnityEngine): whether queries hit trigger colliders.
namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,   // triggers are hit
        Ignore = 1,
        Collide = 2
    }
}
