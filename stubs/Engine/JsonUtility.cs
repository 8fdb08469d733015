// Stand-in for the Unity engine: UnityEngine.JsonUtility, JSON read into the fields Unity serializes (public
// and [SerializeField], base classes included): primitives, strings, enums (by name or number), nested
// [Serializable] classes and structs (Color, Vector2/3...), arrays and List<T>. Fields holding
// UnityEngine.Object references are left alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MAX_DEPTH = 10;

        static readonly JsonDocumentOptions s_ReadOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        #region Public_Methods

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
                throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json))
                return;
            if (objectToOverwrite.GetType().IsValueType)
                throw new ArgumentException("Cannot overwrite a value type: pass a class instance.");
            // Malformed JSON surfaces here as System.Text.Json's JsonException, where Unity throws
            // an ArgumentException reporting a JSON parse error.
            using (JsonDocument doc = JsonDocument.Parse(json, s_ReadOptions))
                ReadInto(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType(), 0);
        }

        #endregion

        #region Reading

        static object ReadInto(JsonElement element, object target, Type type, int depth)
        {
            if (element.ValueKind != JsonValueKind.Object)
                throw new ArgumentException("JSON must be an object to fill " + type.Name + ".");
            foreach (FieldInfo f in SerializedFields.Fields(type))
            {
                if (!IsSupported(f.FieldType))
                    continue;
                if (!element.TryGetProperty(f.Name, out JsonElement value))
                    continue;
                f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target), depth + 1));
            }
            return target;
        }

        static object ReadValue(JsonElement el, Type t, object existing, int depth)
        {
            if (el.ValueKind == JsonValueKind.Null || el.ValueKind == JsonValueKind.Undefined)
                return t.IsValueType ? existing : (t == typeof(string) ? "" : null);
            if (t == typeof(string))
                return el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
            if (t == typeof(bool))
            {
                if (el.ValueKind == JsonValueKind.True) return true;
                if (el.ValueKind == JsonValueKind.False) return false;
                if (el.ValueKind == JsonValueKind.Number) return el.GetDouble() != 0;
                return bool.Parse(el.GetString());
            }
            if (t.IsEnum)
            {
                if (el.ValueKind == JsonValueKind.Number)
                    return Enum.ToObject(t, el.TryGetInt64(out long l) ? l : (long)el.GetDouble());
                return Enum.Parse(t, el.GetString(), true);
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (el.ValueKind == JsonValueKind.String)
                    return Convert.ChangeType(el.GetString(), t, CultureInfo.InvariantCulture);
                if (t == typeof(long) && el.TryGetInt64(out long asLong))
                    return asLong;
                if (t == typeof(ulong) && el.TryGetUInt64(out ulong asULong))
                    return asULong;
                if (t == typeof(decimal))
                    return el.GetDecimal();
                if (t == typeof(char))
                    return (char)el.GetInt32();
                return Convert.ChangeType(el.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (depth > MAX_DEPTH)
                return existing;
            if (t.IsArray)
            {
                Type elem = t.GetElementType();
                List<object> items = ReadItems(el, elem, depth);
                Array array = Array.CreateInstance(elem, items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(items[i], i);
                return array;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in ReadItems(el, t.GetGenericArguments()[0], depth))
                    list.Add(item);
                return list;
            }
            if (el.ValueKind != JsonValueKind.Object)
                return existing;
            object target = existing ?? NewInstance(t);
            return ReadInto(el, target, t, depth);
        }

        static List<object> ReadItems(JsonElement el, Type elem, int depth)
        {
            List<object> items = new List<object>();
            if (el.ValueKind != JsonValueKind.Array)
                return items;
            foreach (JsonElement item in el.EnumerateArray())
                items.Add(ReadValue(item, elem, elem.IsValueType ? Activator.CreateInstance(elem) : null, depth + 1));
            return items;
        }

        static object NewInstance(Type t)
        {
            if (t.IsValueType)
                return Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        #endregion

        #region Types

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // Types Unity's serializer handles; UnityEngine.Object references are left to the host.
        static bool IsSupported(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSupportedElement(t.GetElementType());
            if (IsList(t))
                return IsSupportedElement(t.GetGenericArguments()[0]);
            return IsSupportedElement(t);
        }

        static bool IsSupportedElement(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t))
                return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (t.IsArray || IsList(t) || t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition)
                return false;
            if (typeof(Delegate).IsAssignableFrom(t))
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        #endregion
    }
}
