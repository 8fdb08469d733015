// Stand-in for the Unity engine: the engine's message dispatch. Finds a script's message methods (Awake,
// Update, ...) by name through reflection, private and inherited ones included, caches them per type, and
// calls them so that an exception is logged (like Unity) instead of stopping the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        internal sealed class MessageSet
        {
            public MethodInfo Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit;
        }

        const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, MessageSet> s_Sets = new Dictionary<Type, MessageSet>();
        static readonly Dictionary<(Type, string), MethodInfo> s_NoArgs = new Dictionary<(Type, string), MethodInfo>();

        internal static MessageSet For(Type type)
        {
            if (s_Sets.TryGetValue(type, out MessageSet set))
                return set;
            set = new MessageSet
            {
                Awake = Find(type, "Awake", Type.EmptyTypes),
                OnEnable = Find(type, "OnEnable", Type.EmptyTypes),
                Start = Find(type, "Start", Type.EmptyTypes),
                Update = Find(type, "Update", Type.EmptyTypes),
                OnDisable = Find(type, "OnDisable", Type.EmptyTypes),
                OnDestroy = Find(type, "OnDestroy", Type.EmptyTypes),
                OnApplicationPause = Find(type, "OnApplicationPause", new[] { typeof(bool) }),
                OnApplicationQuit = Find(type, "OnApplicationQuit", Type.EmptyTypes),
            };
            s_Sets[type] = set;
            return set;
        }

        static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Behaviour)
                || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        // The most derived method with that name and parameter list (any visibility).
        internal static MethodInfo Find(Type type, string name, Type[] parameters)
        {
            for (Type t = type; !IsEngineBase(t); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, FLAGS, null, parameters, null);
                if (m != null)
                    return m;
            }
            return null;
        }

        // Find for a method taking no parameter (Invoke, animation events), cached per type and name.
        internal static MethodInfo FindNoArgs(Type type, string name)
        {
            if (!s_NoArgs.TryGetValue((type, name), out MethodInfo m))
            {
                m = Find(type, name, Type.EmptyTypes);
                s_NoArgs[(type, name)] = m;
            }
            return m;
        }

        internal static object Send(object target, MethodInfo method)
        {
            if (method == null)
                return null;
            return Call(target, method, null);
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
