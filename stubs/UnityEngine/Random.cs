// Stand-in for Unity's Random (Unity is not available here): seedable generator; float Range is inclusive and accepts either argument order, int Range excludes max.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();

        /// <summary>Seeds the generator (tests use it for repeatable runs).</summary>
        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = (float)s_Random.NextDouble();
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return s_Random.Next(minInclusive, maxExclusive);
        }
    }
}
