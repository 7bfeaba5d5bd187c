// Stand-in for UnityEngine.Random: Range(int, int) excludes max, Range(float, float) includes both ends. InitState makes runs repeatable.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();

        public static void InitState(int seed) { s_Random = new System.Random(seed); }

        public static float value => (float)s_Random.NextDouble();

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive) return minInclusive + s_Random.Next(maxExclusive - minInclusive);
            // Reversed bounds give a value in (max, min], as in Unity.
            if (maxExclusive < minInclusive) return minInclusive - s_Random.Next(minInclusive - maxExclusive);
            return minInclusive;
        }

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
    }
}
