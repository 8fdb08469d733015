// Stand-in for the Unity engine: UnityEngine.AnimationEvent, a method call placed at a time in a clip. When a
// playing Animation/Animator reaches that time, the method is called on the object's scripts with the
// parameter its signature takes (none, float, int, string, Object or the AnimationEvent itself).
using System;
using System.Reflection;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; } = SendMessageOptions.RequireReceiver;

        public AnimationEvent()
        {
        }

        internal void Fire(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
                return;
            bool received = false;
            foreach (Component c in target.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour))
                    continue;
                foreach (MethodInfo m in Messages.FindByName(c.GetType(), functionName))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    object[] args;
                    if (ps.Length == 0)
                        args = null;
                    else if (ps.Length > 1)
                        continue;
                    else
                    {
                        Type t = ps[0].ParameterType;
                        if (t == typeof(AnimationEvent)) args = new object[] { this };
                        else if (t == typeof(float)) args = new object[] { floatParameter };
                        else if (t == typeof(int)) args = new object[] { intParameter };
                        else if (t == typeof(string)) args = new object[] { stringParameter };
                        else if (t.IsEnum) args = new object[] { Enum.ToObject(t, intParameter) };
                        else if (typeof(Object).IsAssignableFrom(t)) args = new object[] { objectReferenceParameter };
                        else continue;
                    }
                    received = true;
                    Messages.Call(c, m, args);
                    break;
                }
            }
            if (!received && messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError("AnimationEvent '" + functionName + "' on animation has no receiver! Are you missing a component? (" + target.name + ")");
        }
    }
}
