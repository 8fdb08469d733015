// Stand-in for the Unity engine: UnityEngine.Screen, the device's screen size and dpi, read from env
// GAME_SCREEN_WIDTH / GAME_SCREEN_HEIGHT / GAME_SCREEN_DPI (default 1080 x 1920 at 420 dpi); the setters are
// stand-in only, for tests.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Screen
    {
        static int? s_Width, s_Height;
        static float? s_Dpi;

        public static int width
        {
            get { return s_Width ?? (s_Width = (int)Setting("GAME_SCREEN_WIDTH", 1080)).Value; }
            set { s_Width = value; }
        }

        public static int height
        {
            get { return s_Height ?? (s_Height = (int)Setting("GAME_SCREEN_HEIGHT", 1920)).Value; }
            set { s_Height = value; }
        }

        public static float dpi
        {
            get { return s_Dpi ?? (s_Dpi = Setting("GAME_SCREEN_DPI", 420)).Value; }
            set { s_Dpi = value; }
        }

        static float Setting(string name, float fallback)
        {
            string s = Environment.GetEnvironmentVariable(name);
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : fallback;
        }
    }
}
