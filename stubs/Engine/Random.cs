// Stand-in for the Unity engine: UnityEngine.Random, seedable random numbers from one System.Random:
// Range(float, float) includes both ends, Range(int, int) excludes the maximum, value is in [0, 1].
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();
        static readonly object s_Lock = new object();

        public static void InitState(int seed)
        {
            lock (s_Lock)
                s_Random = new System.Random(seed);
        }

        public static float value
        {
            get
            {
                lock (s_Lock)
                    return s_Random.Next(0, 0x1000001) / (float)0x1000000;
            }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
                return minInclusive;
            lock (s_Lock)
            {
                if (maxExclusive > minInclusive)
                    return minInclusive + (int)(s_Random.NextDouble() * ((long)maxExclusive - minInclusive));
                return minInclusive - (int)(s_Random.NextDouble() * ((long)minInclusive - maxExclusive));
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * Mathf.PI * 2f;
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
    }
}
