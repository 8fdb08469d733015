// Stand-in for the Unity engine: the player loop (stand-in only API). It keeps the scene's live objects in
// creation order and runs each frame as Unity does: Start, Update, Invoke, the engine's own components
// (animation, video, particles), then the deferred Destroy calls. Quit() closes the game as the engine
// does on exit (between frames); Reset() empties everything so a test can build a fresh scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        sealed class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public double Due;
            public float Repeat;
            public bool Cancelled;
            public long Order;
        }

        sealed class TimedDestroy
        {
            public Object Target;
            public double Due;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Component> s_Components = new List<Component>();
        static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Component> s_Tickers = new List<Component>();
        static readonly Queue<Object> s_DestroyQueue = new Queue<Object>();
        static readonly List<TimedDestroy> s_TimedDestroys = new List<TimedDestroy>();
        static long s_InvokeOrder;
        static bool s_HasQuit;
        // Set when an object is destroyed or leaves the scene: the lists hold entries to drop.
        internal static bool s_HasRemovedEntries;

        /// <summary>Game seconds per frame (Time.unscaledDeltaTime of every Step).</summary>
        public const float FixedDeltaTime = 1f / 30f;

        /// <summary>The live GameObjects of the scene, in creation order (prefabs excluded).</summary>
        public static IEnumerable<GameObject> AllObjects
        {
            get
            {
                List<GameObject> live = new List<GameObject>();
                foreach (GameObject go in s_Objects)
                    if (!go.m_Destroyed && go.m_InScene)
                        live.Add(go);
                return live;
            }
        }

        #region Frame_Loop

        public static void Step()
        {
            if (s_HasQuit)
                return;
            // Each frame advances time by the fixed FixedDeltaTime, not by measured real time as
            // in Unity, so how many frames a stretch of game time takes never varies from run to
            // run.
            Time.Advance(FixedDeltaTime);
            RunStarts();
            RunUpdates();
            RunInvokes();
            RunTickers();
            ProcessDestroys();
            if (s_HasRemovedEntries)
                Compact();
        }

        public static void Run(float seconds)
        {
            double end = Time.s_Time + seconds - 1e-6;
            while (Time.s_Time < end && !s_HasQuit)
                Step();
        }

        public static void Quit()
        {
            if (s_HasQuit)
                return;
            foreach (MonoBehaviour mb in LiveAwokenBehaviours())
            {
                System.Reflection.MethodInfo pause = Messages.For(mb.GetType()).OnApplicationPause;
                if (pause != null && !mb.m_Destroyed)
                    Messages.Call(mb, pause, new object[] { true });
            }
            foreach (MonoBehaviour mb in LiveAwokenBehaviours())
                if (!mb.m_Destroyed)
                    Messages.Send(mb, Messages.For(mb.GetType()).OnApplicationQuit);
            DestroyEverything();
            PlayerPrefs.Save();
            s_HasQuit = true;
        }

        public static void Reset()
        {
            DestroyEverything();
            s_Objects.Clear();
            s_Components.Clear();
            s_ScriptableObjects.Clear();
            s_Invokes.Clear();
            s_Tickers.Clear();
            s_DestroyQueue.Clear();
            s_TimedDestroys.Clear();
            Resources.Clear();
            RenderSettings.ResetToDefaults();
            Time.ResetClock();
            PlayerPrefs.ReloadFromDisk();
            s_HasQuit = false;
        }

        static List<MonoBehaviour> LiveAwokenBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in s_Components)
                if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.m_InScene)
                    list.Add(mb);
            return list;
        }

        static void DestroyEverything()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_InScene && go.m_Transform.m_Parent == null)
                    DestroyNow(go);
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_InScene)
                    DestroyNow(go);
            foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
                if (!so.m_Destroyed)
                    DestroyNow(so);
            s_DestroyQueue.Clear();
            s_TimedDestroys.Clear();
            s_Invokes.Clear();
            s_Tickers.Clear();
            Compact();
        }

        static void RunStarts()
        {
            for (int i = 0; i < s_Components.Count; i++)
            {
                if (!(s_Components[i] is MonoBehaviour mb) || mb.m_Started || !mb.m_EnabledState || mb.m_Destroyed)
                    continue;
                mb.m_Started = true;
                Messages.Send(mb, Messages.For(mb.GetType()).Start);
            }
        }

        static void RunUpdates()
        {
            int count = s_Components.Count;
            for (int i = 0; i < count; i++)
            {
                if (!(s_Components[i] is MonoBehaviour mb) || !mb.m_Started || !mb.m_EnabledState || mb.m_Destroyed)
                    continue;
                mb.SendFrameMessage();
            }
        }

        static void RunInvokes()
        {
            double now = Time.s_Time;
            for (int guard = 0; guard < 100000; guard++)
            {
                InvokeEntry next = null;
                foreach (InvokeEntry e in s_Invokes)
                    if (!e.Cancelled && e.Due <= now + 1e-9 && (next == null || e.Due < next.Due || (e.Due == next.Due && e.Order < next.Order)))
                        next = e;
                if (next == null)
                    break;
                if (next.Repeat > 0f)
                    next.Due += next.Repeat;
                else
                    next.Cancelled = true;
                MonoBehaviour target = next.Target;
                if (target.m_Destroyed)
                {
                    next.Cancelled = true;
                    continue;
                }
                System.Reflection.MethodInfo m = Messages.FindNoArgs(target.GetType(), next.Method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + next.Method + " couldn't be called.");
                    next.Cancelled = true;
                    continue;
                }
                Messages.Call(target, m, null);
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        static void RunTickers()
        {
            foreach (Component c in s_Tickers.ToArray())
            {
                if (c.m_Destroyed || !c.m_GameObject.m_InScene || !c.m_GameObject.activeInHierarchy)
                    continue;
                try
                {
                    c.EngineTick();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static void ProcessDestroys()
        {
            double now = Time.s_Time;
            for (int i = 0; i < s_TimedDestroys.Count; i++)
            {
                if (s_TimedDestroys[i].Due <= now + 1e-9)
                {
                    s_DestroyQueue.Enqueue(s_TimedDestroys[i].Target);
                    s_TimedDestroys.RemoveAt(i);
                    i--;
                }
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object o = s_DestroyQueue.Dequeue();
                if (!o.m_Destroyed)
                    DestroyNow(o);
            }
        }

        static void Compact()
        {
            s_HasRemovedEntries = false;
            s_Objects.RemoveAll(go => go.m_Destroyed || !go.m_InScene);
            s_Components.RemoveAll(c => c.m_Destroyed || c.m_GameObject == null || !c.m_GameObject.m_InScene);
            s_ScriptableObjects.RemoveAll(so => so.m_Destroyed);
            s_Tickers.RemoveAll(c => c.m_Destroyed);
        }

        #endregion

        #region Registry

        internal static void RegisterGameObject(GameObject go)
        {
            go.m_InScene = true;
            s_Objects.Add(go);
        }

        internal static void RegisterComponent(Component c)
        {
            s_Components.Add(c);
        }

        internal static void RegisterScriptableObject(ScriptableObject so)
        {
            s_ScriptableObjects.Add(so);
        }

        internal static void RemoveFromScene(GameObject go)
        {
            go.m_InScene = false;
            s_HasRemovedEntries = true;
            foreach (Component c in go.m_Components)
                CancelAll(c);
            foreach (Transform child in go.m_Transform.m_Children)
                RemoveFromScene(child.m_GameObject);
        }

        internal static void AddTicker(Component c)
        {
            if (!s_Tickers.Contains(c))
                s_Tickers.Add(c);
        }

        internal static void RemoveTicker(Component c)
        {
            s_Tickers.Remove(c);
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null)
                return null;
            // Only an exact name match on an active object is found; Unity's GameObject.Find also
            // reads a name containing '/' as a path through the hierarchy, which this stub does
            // not.
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && go.m_InScene && go.m_Name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            if (type.IsAssignableFrom(typeof(GameObject)))
                foreach (GameObject go in s_Objects)
                    if (!go.m_Destroyed && go.m_InScene && go.activeInHierarchy)
                        found.Add(go);
            foreach (Component c in s_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.m_InScene && c.m_GameObject.activeInHierarchy)
                    found.Add(c);
            foreach (ScriptableObject so in s_ScriptableObjects)
                if (!so.m_Destroyed && type.IsInstanceOfType(so))
                    found.Add(so);
            return found;
        }

        #endregion

        #region Activation

        internal static void ActivateHierarchy(GameObject go)
        {
            if (go.m_Destroyed || !go.m_InScene || !go.activeInHierarchy)
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                c.EngineActivate();
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                ActivateHierarchy(child.m_GameObject);
        }

        internal static void DeactivateHierarchy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                c.EngineDeactivate();
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                DeactivateHierarchy(child.m_GameObject);
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f)
                s_TimedDestroys.Add(new TimedDestroy { Target = obj, Due = Time.s_Time + t });
            else
                s_DestroyQueue.Enqueue(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            s_HasRemovedEntries = true;
            if (obj is GameObject go)
            {
                if (go.m_InScene && go.activeInHierarchy)
                    DeactivateHierarchy(go);
                List<GameObject> all = new List<GameObject>();
                CollectHierarchy(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c.m_Awoken && !c.m_Destroyed)
                        {
                            c.m_Awoken = false;
                            c.OnEngineDestroy();
                        }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components)
                    {
                        c.m_Destroyed = true;
                        CancelAll(c);
                    }
                    g.m_Destroyed = true;
                }
                Transform p = go.m_Transform.m_Parent;
                if (p != null)
                    p.m_Children.Remove(go.m_Transform);
                return;
            }
            if (obj is Component comp)
            {
                // Destroying a Transform is ignored without a message here, whereas Unity logs an
                // error that the Transform can't be destroyed and the GameObject should be
                // destroyed instead.
                if (comp is Transform)
                    return;
                comp.EngineDeactivate();
                if (comp.m_Awoken)
                {
                    comp.m_Awoken = false;
                    comp.OnEngineDestroy();
                }
                comp.m_Destroyed = true;
                CancelAll(comp);
                if (comp.m_GameObject != null)
                    comp.m_GameObject.m_Components.Remove(comp);
                return;
            }
            if (obj is ScriptableObject so)
            {
                Messages.MessageSet set = Messages.For(so.GetType());
                Messages.Send(so, set.OnDisable);
                Messages.Send(so, set.OnDestroy);
            }
            obj.m_Destroyed = true;
        }

        static void CollectHierarchy(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectHierarchy(child.m_GameObject, into);
        }

        static void CancelAll(Component c)
        {
            if (c is MonoBehaviour mb)
                CancelInvokes(mb, null);
        }

        #endregion

        #region Invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            if (target.m_Destroyed)
                return;
            s_Invokes.Add(new InvokeEntry { Target = target, Method = method, Due = Time.s_Time + Math.Max(0f, time), Repeat = repeat, Order = ++s_InvokeOrder });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (ReferenceEquals(e.Target, target) && (method == null || e.Method == method))
                    e.Cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (!e.Cancelled && ReferenceEquals(e.Target, target) && e.Method == method)
                    return true;
            return false;
        }

        #endregion
    }
}
