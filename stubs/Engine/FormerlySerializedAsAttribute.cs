// Stand-in for the Unity engine: UnityEngine.Serialization.FormerlySerializedAsAttribute, an older name of a
// serialized field (kept for the game's scripts; the stand-in reads data only under the current name).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        readonly string m_oldName;

        public FormerlySerializedAsAttribute(string oldName)
        {
            m_oldName = oldName;
        }

        public string oldName
        {
            get { return m_oldName; }
        }
    }
}
