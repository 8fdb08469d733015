// Stand-in for the Unity engine: UnityEngine.Resources. Load returns the asset or prefab that the host
// registered under that name (Register is stand-in only); a registered GameObject becomes a prefab: it leaves
// the scene (no messages, not found by Find) and Instantiate makes active scene copies of it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (path != null && s_Assets.TryGetValue(path, out Object asset) && asset)
                return asset;
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        /// <summary>Stand-in only: makes prefab loadable under name (a GameObject becomes a prefab, out of the scene).</summary>
        public static void Register(string name, Object prefab)
        {
            if (prefab is GameObject go)
            {
                if (go.m_Transform.m_Parent != null)
                    go.m_Transform.SetParent(null, true);
                if (go.m_InScene)
                {
                    if (go.activeInHierarchy)
                        EngineLoop.DeactivateHierarchy(go);
                    EngineLoop.RemoveFromScene(go);
                }
                go.m_IsPrefabRoot = true;
            }
            s_Assets[name] = prefab;
        }

        internal static void Clear()
        {
            s_Assets.Clear();
        }
    }
}
