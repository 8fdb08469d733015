// Stand-in for the Unity engine: UnityEngine.WaitForSeconds, yielded by a coroutine to resume after that much game time.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }
}
