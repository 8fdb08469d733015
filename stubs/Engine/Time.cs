// Stand-in for the Unity engine: UnityEngine.Time, the game clock. EngineLoop.Step advances it by a fixed
// frame time; there is no time scale, so the unscaled values are the same as the scaled ones.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static float s_DeltaTime;

        public static float deltaTime { get { return s_DeltaTime; } }
        public static float time { get { return (float)s_Time; } }
        public static float unscaledDeltaTime { get { return s_DeltaTime; } }

        internal static void Advance(float frameSeconds)
        {
            s_DeltaTime = frameSeconds;
            s_Time += s_DeltaTime;
        }

        internal static void ResetClock()
        {
            s_Time = 0;
            s_DeltaTime = 0f;
        }
    }
}
