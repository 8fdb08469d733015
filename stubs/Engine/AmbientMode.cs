// Stand-in for the Unity engine: UnityEngine.Rendering.AmbientMode, how ambient light is given (Unity's values).
namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1
    }
}
