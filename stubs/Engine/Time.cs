// Stand-in for the Unity engine: UnityEngine.Time, the game clock. EngineLoop.Step advances it by a fixed
// frame time (scaled by timeScale for deltaTime/time); realtimeSinceStartup is the unscaled game clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float deltaTime { get { return s_DeltaTime; } }
        public static float time { get { return (float)s_Time; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)s_Time; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float fixedDeltaTime { get { return EngineLoop.FixedDeltaTime; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float frameSeconds)
        {
            s_UnscaledDeltaTime = frameSeconds;
            s_DeltaTime = frameSeconds * s_TimeScale;
            s_UnscaledTime += frameSeconds;
            s_Time += s_DeltaTime;
            s_FrameCount++;
        }

        internal static void ResetClock()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
        }
    }
}
