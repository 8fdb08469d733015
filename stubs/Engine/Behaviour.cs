// Stand-in for the Unity engine: UnityEngine.Behaviour, a component that can be enabled or disabled
// (toggling sends OnEnable/OnDisable while its object is active).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (m_Destroyed || m_GameObject == null || !m_GameObject.m_InScene || !m_Awoken)
                    return;
                if (value)
                {
                    if (m_GameObject.activeInHierarchy && !m_EnabledState)
                    {
                        m_EnabledState = true;
                        OnEngineEnable();
                    }
                }
                else
                {
                    EngineDeactivate();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_EnabledState && !m_Destroyed; }
        }

        internal override bool EngineEnabled
        {
            get { return m_Enabled; }
        }
    }
}
