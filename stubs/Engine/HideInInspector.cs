// Stand-in for the Unity engine: UnityEngine.HideInInspector, hides a field in the inspector (no inspector here: carries nothing).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
