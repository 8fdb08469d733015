// Stand-in for the Unity engine: UnityEngine.RenderSettings, the scene's ambient light settings (state only).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class RenderSettings
    {
        static readonly Color DEFAULT_SKY = new Color(0.212f, 0.227f, 0.259f, 1f);
        static readonly Color DEFAULT_EQUATOR = new Color(0.114f, 0.125f, 0.133f, 1f);
        static readonly Color DEFAULT_GROUND = new Color(0.047f, 0.043f, 0.035f, 1f);

        public static Color ambientSkyColor { get; set; } = DEFAULT_SKY;
        public static Color ambientEquatorColor { get; set; } = DEFAULT_EQUATOR;
        public static Color ambientGroundColor { get; set; } = DEFAULT_GROUND;
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;

        /// <summary>
        /// Not in Unity's RenderSettings; puts back the values the class starts with.
        /// </summary>
        internal static void ResetToDefaults()
        {
            ambientSkyColor = DEFAULT_SKY;
            ambientEquatorColor = DEFAULT_EQUATOR;
            ambientGroundColor = DEFAULT_GROUND;
            ambientMode = AmbientMode.Skybox;
        }
    }
}
