// Stand-in for the Unity engine: the copying behind Object.Instantiate. A GameObject is cloned with every
// component (memberwise copy of all fields, base-class private ones included) and every child; then each field
// that referred to a GameObject/Component inside the original hierarchy is pointed at its clone (also inside
// arrays, lists and serialized [Serializable] objects, which get their own copies). Outside references and
// assets (ScriptableObjects, materials, sprites) are kept. Collections are copied so clones share no lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null))
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate has been destroyed.");
            if (!ReferenceEquals(parent, null) && parent.m_Destroyed)
                parent = null;

            GameObject srcGo = original as GameObject;
            if (srcGo == null && original is Component comp)
                srcGo = comp.m_GameObject;
            if (srcGo == null)
                throw new ArgumentException("The stand-in instantiates only GameObjects and Components, not " + original.GetType().Name + ".");

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneHierarchy(srcGo, null, map);
            foreach (object key in new List<object>(map.Keys))
                if (map[key] is Component c)
                {
                    // Unity copies only serialized fields onto a newly constructed script, so its
                    // other fields start at their initializer values. Here every field keeps the
                    // original's value or its remapped copy, private and non-serialized ones
                    // included.
                    CopyFields(c, map, 0);
                    c.OnCloned();
                }
            clone.m_Name = srcGo.m_Name + "(Clone)";
            // Here a source marked m_IsPrefabRoot always gives an active clone. Unity keeps the
            // source's activeSelf, so an inactive prefab yields an inactive instance.
            if (srcGo.m_IsPrefabRoot)
                clone.m_ActiveSelf = true;

            Transform src = srcGo.m_Transform;
            Transform t = clone.m_Transform;
            if (position.HasValue)
            {
                Attach(t, parent);
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (!ReferenceEquals(parent, null))
                Attach(t, parent);
            else
            {
                t.m_LocalPosition = src.position;
                t.m_LocalRotation = src.rotation;
            }

            bool inScene = ReferenceEquals(parent, null) || parent.m_GameObject.m_InScene;
            if (inScene)
            {
                Register(clone);
                if (clone.activeInHierarchy)
                    EngineLoop.ActivateHierarchy(clone);
            }
            return (Object)map[original];
        }

        static void Attach(Transform t, Transform parent)
        {
            if (ReferenceEquals(parent, null))
                return;
            t.m_Parent = parent;
            parent.m_Children.Add(t);
        }

        static void Register(GameObject go)
        {
            EngineLoop.RegisterGameObject(go);
            foreach (Component c in go.m_Components)
                EngineLoop.RegisterComponent(c);
            foreach (Transform child in go.m_Transform.m_Children)
                Register(child.m_GameObject);
        }

        static GameObject CloneHierarchy(GameObject src, GameObject parentClone, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(true);
            go.m_Name = src.m_Name;
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed)
                    continue;
                Component cc = (Component)c.ShallowCopy();
                cc.m_GameObject = go;
                cc.m_Awoken = false;
                cc.m_EnabledState = false;
                cc.m_Started = false;
                if (cc is Transform t)
                {
                    t.m_Children = new List<Transform>();
                    t.m_Parent = null;
                    go.m_Transform = t;
                    if (parentClone != null)
                    {
                        t.m_Parent = parentClone.m_Transform;
                        parentClone.m_Transform.m_Children.Add(t);
                    }
                }
                go.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.m_Transform.m_Children)
                if (!child.m_Destroyed)
                    CloneHierarchy(child.m_GameObject, go, map);
            return go;
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                    || t == typeof(Transform) || t == typeof(GameObject))
                    continue;
                foreach (FieldInfo f in t.GetFields(FIELD_FLAGS))
                    if (!f.IsLiteral)
                        list.Add(f);
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        // Copies/remaps every field of an already memberwise-copied object; depth is how deep it lies in the copy.
        static void CopyFields(object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(target.GetType()))
            {
                object value = f.GetValue(target);
                // A null field stays null in the clone here. Unity's serializer turns a null
                // serialized field of a plain [Serializable] class type into a new default
                // instance.
                if (value == null)
                    continue;
                object copy = CopyValue(value, SerializedFields.IsSerialized(f), map, depth);
                if (!ReferenceEquals(copy, value))
                    f.SetValue(target, copy);
            }
        }

        static object CopyValue(object value, bool serialized, Dictionary<object, object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsValueType || value is string || value is Type || value is MemberInfo)
                return value;
            if (value is Delegate)
                return null;
            if (value is Events.UnityEventBase ev)
                return ev.CopyForInstantiate();
            if (map.TryGetValue(value, out object already))
                return already;
            if (depth > 16)
                return value;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                map[value] = copy;
                Type elem = type.GetElementType();
                if (!elem.IsValueType && elem != typeof(string))
                    for (int i = 0; i < copy.Length; i++)
                        copy.SetValue(CopyValue(copy.GetValue(i), serialized, map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type, src.Count);
                map[value] = copy;
                foreach (object item in src)
                    copy.Add(CopyValue(item, serialized, map, depth + 1));
                return copy;
            }
            if (value is IEnumerable && type.IsGenericType)
            {
                object copy = CopyCollection(value, type);
                if (copy != null)
                {
                    map[value] = copy;
                    return copy;
                }
                return value;
            }
            if (serialized && type.IsDefined(typeof(SerializableAttribute), false) && !(value is IEnumerable))
            {
                object copy = s_MemberwiseClone.Invoke(value, null);
                map[value] = copy;
                CopyFields(copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        // Dictionaries, sets and queues get their own copy through their copying constructor.
        static object CopyCollection(object value, Type type)
        {
            Type def = type.GetGenericTypeDefinition();
            if (def == typeof(Stack<>))
            {
                object reversed = Activator.CreateInstance(type, value);
                return Activator.CreateInstance(type, reversed);
            }
            foreach (ConstructorInfo ctor in type.GetConstructors())
            {
                ParameterInfo[] ps = ctor.GetParameters();
                if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value) && ps[0].ParameterType != typeof(int)
                    && typeof(IEnumerable).IsAssignableFrom(ps[0].ParameterType))
                {
                    try
                    {
                        return ctor.Invoke(new[] { value });
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
            return null;
        }
    }
}
