// Stand-in for the Unity engine: UnityEngine.MonoBehaviour, the base of game scripts. The engine sends it
// Awake/OnEnable/Start/Update/OnDisable/OnDestroy/OnApplicationPause/OnApplicationQuit found by reflection
// (private and inherited methods too); Invoke* run in game time through EngineLoop.
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        #region Invoke

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // Here every rate at or below the limit is logged and dropped, 0 included. Unity
            // instead throws a UnityException for such a rate, and it accepts exactly 0, which
            // gives a single delayed call.
            if (repeatRate <= 0.00001f)
            {
                Debug.LogError("Invoke repeat rate has to be larger than 0.00001F");
                return;
            }
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.CancelInvokes(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineLoop.IsInvoking(this, methodName);
        }

        #endregion

        #region Engine_Lifecycle

        bool m_FrameCallsResolved;
        System.Action m_Update;

        // Update as a delegate bound to this instance (resolved once), called with exceptions logged.
        internal void SendFrameMessage()
        {
            if (!m_FrameCallsResolved)
            {
                m_FrameCallsResolved = true;
                m_Update = Bind(Messages.For(GetType()).Update);
            }
            if (m_Update == null)
                return;
            try
            {
                m_Update();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        System.Action Bind(MethodInfo m)
        {
            if (m == null || m.ReturnType != typeof(void))
                return m == null ? null : () => Messages.Send(this, m);
            return (System.Action)System.Delegate.CreateDelegate(typeof(System.Action), this, m);
        }

        internal override void OnCloned()
        {
            m_FrameCallsResolved = false;
            m_Update = null;
        }

        internal override void OnEngineAwake()
        {
            Messages.Send(this, Messages.For(GetType()).Awake);
        }

        internal override void OnEngineEnable()
        {
            Messages.Send(this, Messages.For(GetType()).OnEnable);
        }

        internal override void OnEngineDisable()
        {
            Messages.Send(this, Messages.For(GetType()).OnDisable);
        }

        internal override void OnEngineDestroy()
        {
            Messages.Send(this, Messages.For(GetType()).OnDestroy);
        }

        #endregion
    }
}
