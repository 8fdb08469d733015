// Stand-in for the Unity engine: UnityEngine.Light, a light's colour and intensity (state only).
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }
}
