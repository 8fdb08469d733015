// Stand-in for the Unity engine: UnityEngine.YieldInstruction, the base of values a coroutine can yield.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
