// Stand-in for the Unity engine: UnityEngine.SceneManagement, imported by the game but unused; the stand-in
// has one scene that is never reloaded, so the namespace only holds this empty type.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
