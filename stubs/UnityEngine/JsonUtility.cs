// Stand-in for UnityEngine.JsonUtility (System.Text.Json with Unity's field rules) and for the engine serializer's field rules that Instantiate and AddComponent follow.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = Options(false), s_Pretty = Options(true);

        static JsonSerializerOptions Options(bool pretty) => new JsonSerializerOptions
        {
            WriteIndented = pretty,
            IndentSize = 4,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityRules } },
        };

        // Public fields and [SerializeField] ones, nothing else; null strings and lists are written empty, as Unity does.
        static void UnityRules(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (FieldInfo f in Serialization.JsonFields(info.Type))
            {
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = o => f.GetValue(o) ?? Serialization.Empty(f.FieldType, false);
                p.Set = (o, v) => f.SetValue(o, v);
                info.Properties.Add(p);
            }
            Type t = info.Type;
            if (info.CreateObject == null && !t.IsAbstract && !t.IsInterface)
                info.CreateObject = () => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>
        /// Unity gives "{}" when an array or list is passed here as the top-level value; this stub
        /// writes it out as a JSON array.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint = false) =>
            obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_Pretty : s_Options);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        /// <summary>
        /// Unity throws ArgumentException when the target type derives from MonoBehaviour or
        /// ScriptableObject, or when the JSON is a top-level array; this stub makes neither check.
        /// </summary>
        public static object FromJson(string json, Type type) =>
            string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, s_Options);

        // Only the fields named in the JSON are overwritten; the rest keep their values.
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var fields = new Dictionary<string, FieldInfo>();
            foreach (FieldInfo f in Serialization.JsonFields(objectToOverwrite.GetType())) fields[f.Name] = f;
            using JsonDocument doc = JsonDocument.Parse(json);
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
            {
                if (fields.TryGetValue(p.Name, out FieldInfo f)) f.SetValue(objectToOverwrite, p.Value.Deserialize(f.FieldType, s_Options));
            }
        }
    }

    internal static class Serialization
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> s_Json = new Dictionary<Type, FieldInfo[]>(), s_Copied = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // Base class fields first, as Unity orders them.
        static List<FieldInfo> AllFields(Type t)
        {
            var list = new List<FieldInfo>();
            for (Type c = t; c != null && c != typeof(object); c = c.BaseType) list.InsertRange(0, c.GetFields(Declared));
            return list;
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        // What Unity serializes: primitives, enums, strings, one-dimensional arrays and List<T> of those, the game's and
        // the engine's classes and structs, and (for Instantiate) references to engine objects.
        static bool SerializedType(Type t, bool objects)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return objects;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType(), objects);
            if (IsList(t)) return Element(t.GetGenericArguments()[0], objects);
            // Unity serializes a field of the game's own class type only when that class is marked
            // [Serializable]; this stub accepts any concrete class outside System namespaces
            // without that mark.
            return !t.IsAbstract && !t.IsInterface && !t.IsPointer && !t.IsByRef && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        static bool Element(Type e, bool objects) => !e.IsArray && !IsList(e) && SerializedType(e, objects);
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static FieldInfo[] JsonFields(Type t)
        {
            if (s_Json.TryGetValue(t, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            var names = new HashSet<string>();
            foreach (FieldInfo f in AllFields(t))
            {
                if (IsSerialized(f) && SerializedType(f.FieldType, false) && names.Add(f.Name)) list.Add(f);
            }
            return s_Json[t] = list.ToArray();
        }

        // Instantiate copies every field of the engine's own types and the serialized fields of the game's.
        internal static FieldInfo[] CopiedFields(Type t)
        {
            if (s_Copied.TryGetValue(t, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            foreach (FieldInfo f in AllFields(t))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || IsSerialized(f) && SerializedType(f.FieldType, true)) list.Add(f);
            }
            return s_Copied[t] = list.ToArray();
        }

        static bool Plain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (!t.IsValueType) return false;
            if (s_Plain.TryGetValue(t, out bool plain)) return plain;
            plain = true;
            foreach (FieldInfo f in AllFields(t)) plain &= Plain(f.FieldType);
            return s_Plain[t] = plain;
        }

        internal static void DeepCopyFields(object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in CopiedFields(target.GetType()))
            {
                if (!Plain(f.FieldType)) f.SetValue(target, CopyValue(f.GetValue(target), map));
            }
        }

        // Engine objects in the map become their copies; arrays, lists and the game's classes are copied.
        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (Plain(t)) return value;
            if (map.TryGetValue(value, out object done)) return done;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                map[value] = copy;
                if (a.Rank == 1 && !Plain(t.GetElementType()))
                {
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return copy;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                map[value] = list;
                foreach (object e in (IList)value) list.Add(CopyValue(e, map));
                return list;
            }
            if (value is Delegate || (t.Namespace ?? "").StartsWith("System")) return value;
            object clone = s_MemberwiseClone.Invoke(value, null);
            if (!t.IsValueType) map[value] = clone;
            DeepCopyFields(clone, map);
            return clone;
        }

        // A serialized field is never null in Unity: empty strings, arrays and lists, new [Serializable] classes.
        internal static void FillNulls(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in JsonFields(target.GetType()))
            {
                if (f.FieldType.IsValueType || f.GetValue(target) != null) continue;
                object value = Empty(f.FieldType, true);
                if (value == null) continue;
                f.SetValue(target, value);
                if (!(value is string) && !(value is IList)) FillNulls(value, depth + 1);
            }
        }

        internal static object Empty(Type t, bool classes)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (classes && ((t.Attributes & TypeAttributes.Serializable) != 0 || t.Assembly == typeof(Object).Assembly)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
                return Activator.CreateInstance(t, true);
            return null;
        }
    }
}
