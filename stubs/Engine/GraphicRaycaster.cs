// Stand-in for the Unity engine: UnityEngine.UI.GraphicRaycaster, lets a canvas's graphics receive touches
// (no input is simulated; its presence is the state).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
