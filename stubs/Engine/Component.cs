// Stand-in for the Unity engine: UnityEngine.Component, the base of everything attached to a GameObject; it also
// carries the engine's lifecycle bookkeeping (Awake done, OnEnable delivered, Start done) used by EngineLoop.
using System;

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

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        #region Public_Methods

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return m_GameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentInParent<T>(includeInactive); }
        public Component GetComponentInParent(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInParent(type, includeInactive); }
        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }

        #endregion

        #region Engine_Lifecycle

        // Whether this component counts as enabled (Behaviour overrides with its enabled flag).
        internal virtual bool EngineEnabled
        {
            get { return true; }
        }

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
            if (EngineEnabled && !m_EnabledState)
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

        // Per-frame work of the engine's own components (animation, video, particles); dt is the frame's delta.
        internal virtual void EngineTick() { }

        #endregion
    }
}
