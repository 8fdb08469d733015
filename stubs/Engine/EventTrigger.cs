// Stand-in for the Unity engine: UnityEngine.EventSystems.EventTrigger, a component that receives pointer
// events for its object (no input is simulated, so it only marks the object as catching touches).
namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour
    {
    }
}
