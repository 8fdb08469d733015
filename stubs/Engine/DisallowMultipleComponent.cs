// Stand-in for the Unity engine: UnityEngine.DisallowMultipleComponent, a script that may be added once per object; AddComponent refuses a second.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
