// Stand-in for the Unity engine: UnityEngine.ScriptableObject, a data asset. CreateInstance makes one and
// sends it Awake and OnEnable when it defines them; Destroy sends OnDisable and OnDestroy.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type + " couldn't be created because it is not a ScriptableObject type.");
                return null;
            }
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Created();
            return so;
        }

        internal void Created()
        {
            EngineLoop.RegisterScriptableObject(this);
            Messages.MessageSet set = Messages.For(GetType());
            Messages.Send(this, set.Awake);
            Messages.Send(this, set.OnEnable);
        }
    }
}
