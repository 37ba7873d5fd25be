// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer and LineRenderer (UnityEngine):
// nothing is drawn; they hold what the scripts set.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A plain field that keeps whatever is assigned; in Unity, reading material gives this
        /// renderer its own copy of the shared material on first access.
        /// </summary>
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        Vector3[] _positions = new Vector3[2];

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= _positions.Length)
                System.Array.Resize(ref _positions, index + 1);
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index) { return _positions[index]; }
    }
}
