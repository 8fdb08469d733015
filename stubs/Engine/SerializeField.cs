// Stand-in for the Unity engine: UnityEngine.SerializeField, marks a private field for serialization (SerializedFields, JsonUtility and Instantiate honour it).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
