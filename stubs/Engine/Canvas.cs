// Stand-in for the Unity engine: UnityEngine.Canvas, a UI canvas's settings (camera, sorting, render mode);
// nothing is drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public bool overrideSorting;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public float planeDistance = 100f;
        public float scaleFactor = 1f;

        public bool isRootCanvas
        {
            get
            {
                Transform p = transform.parent;
                return p == null || p.GetComponentInParent<Canvas>() == null;
            }
        }
    }
}
