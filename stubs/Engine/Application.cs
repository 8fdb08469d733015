// Stand-in for the Unity engine: UnityEngine.Application: always playing; persistentDataPath is the
// PlayerPrefs folder; Quit() closes the game through EngineLoop.Quit.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static string persistentDataPath { get { return PlayerPrefs.Folder; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate { get; set; } = -1;

        public static string version
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("GAME_BUNDLE_VERSION");
                return string.IsNullOrEmpty(v) ? "1.0.0" : v;
            }
        }

        public static void Quit()
        {
            EngineLoop.Quit();
        }
    }
}
