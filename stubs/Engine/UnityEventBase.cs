// Stand-in for the Unity engine: UnityEngine.Events.UnityEventBase, the base of UnityEvents (a copy made by
// Instantiate starts without runtime listeners, as in Unity).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        internal UnityEventBase CopyForInstantiate()
        {
            return (UnityEventBase)Activator.CreateInstance(GetType(), true);
        }
    }
}
