// Stand-in for the Unity engine: UnityEngine.Component, the base of everything attached to a GameObject; it also
// carries the engine's lifecycle bookkeeping (Awake done, OnEnable delivered, Start done) used by EngineLoop.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_EnabledState;
        internal bool m_Started;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject != null ? m_GameObject.m_Transform : null; }
        }

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : m_Name; }
            set
            {
                if (m_GameObject != null)
                    m_GameObject.name = value;
                else
                    m_Name = value;
            }
        }

        #region Public_Methods

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        #endregion

        #region Engine_Lifecycle

        // Awake (once) then OnEnable, as Unity does when the object is (or becomes) active in the scene.
        internal void EngineActivate()
        {
            if (m_Destroyed || m_GameObject == null || !m_GameObject.m_InScene)
                return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                OnEngineAwake();
            }
            if (m_Destroyed || !m_GameObject.activeInHierarchy)
                return;
            if (!m_EnabledState)
            {
                m_EnabledState = true;
                OnEngineEnable();
            }
        }

        internal void EngineDeactivate()
        {
            if (!m_EnabledState)
                return;
            m_EnabledState = false;
            OnEngineDisable();
        }

        internal virtual void OnEngineAwake() { }
        internal virtual void OnEngineEnable() { }
        internal virtual void OnEngineDisable() { }
        internal virtual void OnEngineDestroy() { }

        // Per-frame work of the engine's own components (animation, video, particles); they read the frame's delta from Time.
        internal virtual void EngineTick() { }

        #endregion
    }
}
