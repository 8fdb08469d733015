// Stand-in for the Unity engine: UnityEngine.HeaderAttribute, an inspector heading above a field (nothing is kept: there is no inspector).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }
}
