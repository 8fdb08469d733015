// Stand-in for the Unity engine: UnityEngine.Random, random numbers from one System.Random:
// Range(float, float) includes both ends, Range(int, int) excludes the maximum.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_Random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            float value = s_Random.Next(0, 0x1000001) / (float)0x1000000;
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
                return minInclusive;
            if (maxExclusive > minInclusive)
                return minInclusive + (int)(s_Random.NextDouble() * ((long)maxExclusive - minInclusive));
            return minInclusive - (int)(s_Random.NextDouble() * ((long)minInclusive - maxExclusive));
        }
    }
}
