// Stand-in for the Unity engine: UnityEngine.CanvasGroup, the alpha and touch flags shared by a UI subtree.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
