// Stand-in for the Unity engine: UnityEngine.Behaviour, a component that can be enabled or disabled
// (it is enabled while its object is active and it has had OnEnable).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        public bool isActiveAndEnabled
        {
            get { return m_EnabledState && !m_Destroyed; }
        }
    }
}
