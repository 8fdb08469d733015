// Stand-in for the Unity engine: UnityEngine.CreateAssetMenuAttribute, the editor menu entry that creates a ScriptableObject asset (values only kept).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }
}
