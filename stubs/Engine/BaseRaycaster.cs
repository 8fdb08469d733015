// Stand-in for the Unity engine: UnityEngine.EventSystems.BaseRaycaster, the base of the components that let a
// canvas receive touches (no input is simulated, so it only marks the canvas as touchable).
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
