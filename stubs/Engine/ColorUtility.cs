// Stand-in for the Unity engine: UnityEngine.ColorUtility, a colour as an HTML string ("RRGGBBAA").
namespace UnityEngine
{
    public static class ColorUtility
    {
        public static string ToHtmlStringRGBA(Color color)
        {
            return Hex(color.r) + Hex(color.g) + Hex(color.b) + Hex(color.a);
        }

        // A channel as Color32 holds it (rounded to a byte), in two hex digits.
        static string Hex(float f)
        {
            return ((byte)Mathf.Round(Mathf.Clamp01(f) * 255f)).ToString("X2");
        }
    }
}
