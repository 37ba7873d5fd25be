// Stand-in for Unity's Random (UnityEngine): one seedable generator for the whole game.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random _random = new System.Random();

        // For tests and the host: the same seed gives the same sequence.
        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        // max is exclusive; min when the range is empty.
        public static int Range(int min, int max)
        {
            return max > min ? _random.Next(min, max) : min;
        }

        // Both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // 0 to 1, both inclusive.
        public static float value { get { return _random.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do
                    v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (v.sqrMagnitude > 1f);
                return v;
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                Vector2 v;
                do
                    v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                while (v.sqrMagnitude > 1f);
                return v;
            }
        }
    }
}
