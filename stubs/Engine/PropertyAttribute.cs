// Stand-in for the Unity engine: UnityEngine.PropertyAttribute, the base of the inspector field attributes.
using System;

namespace UnityEngine
{
    public abstract class PropertyAttribute : Attribute
    {
    }
}
