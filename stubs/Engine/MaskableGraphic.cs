// Stand-in for the Unity engine: UnityEngine.UI.MaskableGraphic, a Graphic that a mask may clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
