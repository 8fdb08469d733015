// Stand-in for the Unity engine: UnityEngine.Sprite, an image asset known by its name (the stand-in allows
// `new Sprite()` so the host can make them; there are no pixels).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
