// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent, the list of listeners the game adds to
// (nothing is pressed here: the host calls the game's handlers itself).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            if (call != null)
                m_Listeners.Add(call);
        }
    }
}
