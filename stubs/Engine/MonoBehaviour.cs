// Stand-in for the Unity engine: UnityEngine.MonoBehaviour, the base of game scripts. The engine sends it
// Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy/OnApplicationPause/OnApplicationQuit found by
// reflection (private and inherited methods too); Invoke* and coroutines run in game time through EngineLoop.
using System.Collections;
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
            if (repeatRate <= 0.00001f)
            {
                Debug.LogError("Invoke repeat rate has to be larger than 0.00001F");
                return;
            }
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineLoop.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.CancelInvokes(this, methodName);
        }

        public bool IsInvoking()
        {
            return EngineLoop.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineLoop.IsInvoking(this, methodName);
        }

        #endregion

        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (m_GameObject == null || !m_GameObject.activeInHierarchy || !m_GameObject.m_InScene)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineLoop.StopCoroutines(this, routine, null);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                EngineLoop.StopCoroutines(this, null, routine);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this, null, null);
        }

        #endregion

        public static void print(object message)
        {
            Debug.Log(message);
        }

        #region Engine_Lifecycle

        bool m_FrameCallsResolved;
        System.Action m_Update;
        System.Action m_LateUpdate;

        // Update/LateUpdate as delegates bound to this instance (resolved once), called with exceptions logged.
        internal void SendFrameMessage(bool late)
        {
            if (!m_FrameCallsResolved)
            {
                m_FrameCallsResolved = true;
                Messages.MessageSet set = Messages.For(GetType());
                m_Update = Bind(set.Update);
                m_LateUpdate = Bind(set.LateUpdate);
            }
            System.Action call = late ? m_LateUpdate : m_Update;
            if (call == null)
                return;
            try
            {
                call();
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
            m_LateUpdate = null;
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
