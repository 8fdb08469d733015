// Stand-in for the Unity engine (stand-in only API): what Unity's serializer does when it loads a scene or
// asset, done by hand. The host sets [SerializeField] fields through Set/Get; Fields lists the fields Unity
// would serialize (public or [SerializeField], instance, not [NonSerialized], base classes included).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class SerializedFields
    {
        const BindingFlags INSTANCE = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Cache = new Dictionary<Type, FieldInfo[]>();

        public static void Set(object target, string field, object value)
        {
            FieldInfo f = FindField(target, field);
            f.SetValue(target, Convert(value, f.FieldType));
        }

        public static object Get(object target, string field)
        {
            return FindField(target, field).GetValue(target);
        }

        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            if (s_Cache.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(INSTANCE))
                    if (IsSerialized(f))
                        list.Add(f);
            cached = list.ToArray();
            s_Cache[type] = cached;
            return cached;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                return false;
            // Only the field's modifiers are checked here. Unity also skips fields whose type it
            // cannot serialize, such as a Dictionary.
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static FieldInfo FindField(object target, string field)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            Type type = target.GetType();
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, INSTANCE);
                if (f != null)
                    return f;
            }
            throw new ArgumentException("No field '" + field + "' in " + type.FullName);
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, value);
            if (type.IsArray && value is IEnumerable items && !(value is string))
            {
                List<object> list = new List<object>();
                foreach (object item in items)
                    list.Add(item);
                Array array = Array.CreateInstance(type.GetElementType(), list.Count);
                for (int i = 0; i < list.Count; i++)
                    array.SetValue(Convert(list[i], type.GetElementType()), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && value is IEnumerable seq && !(value is string))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in seq)
                    list.Add(Convert(item, type.GetGenericArguments()[0]));
                return list;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }
    }
}
