// Stand-in for the Unity engine: UnityEngine.GUI, the immediate-mode GUI. Nothing is drawn and OnGUI is
// never sent, so Box has nothing to do.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Box(Rect position, string text)
        {
            // Drawing only: the stand-in has no screen to draw on.
        }
    }
}
