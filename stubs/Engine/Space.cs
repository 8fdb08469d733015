// Stand-in for the Unity engine: UnityEngine.Space, whether a Transform rotation/translation is in world or local axes.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
