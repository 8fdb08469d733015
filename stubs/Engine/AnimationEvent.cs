// Stand-in for the Unity engine: UnityEngine.AnimationEvent, a method call placed at a time in a clip. When a
// playing Animation/Animator reaches that time, the method (taking no parameter) is called on the object's scripts.
using System.Reflection;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = "";

        internal void Fire(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
                return;
            bool received = false;
            foreach (Component c in target.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour))
                    continue;
                MethodInfo m = Messages.FindNoArgs(c.GetType(), functionName);
                if (m == null)
                    continue;
                received = true;
                Messages.Call(c, m, null);
            }
            if (!received)
                Debug.LogError("AnimationEvent '" + functionName + "' on animation has no receiver! Are you missing a component? (" + target.name + ")");
        }
    }
}
