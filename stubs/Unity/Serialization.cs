// Stand-in for Unity's serialization: which fields it keeps (public or [SerializeField]), Object.Instantiate's
// deep clone of a GameObject hierarchy, and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Stubs
{
    static class Serialized
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsStub(Type t) => t.Assembly == typeof(Engine).Assembly;

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>
        /// A nested list or array such as List&lt;List&lt;int&gt;&gt; or int[][] passes this check,
        /// though Unity serializes neither.
        /// </summary>
        static bool CanSerialize(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsArray && t.GetArrayRank() == 1 && CanSerialize(t.GetElementType()))
            || (IsList(t) && CanSerialize(t.GetGenericArguments()[0]))
            || (!t.IsArray && !t.IsGenericType && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));

        // The fields Unity keeps for a type, walking up to (not into) the engine's own base classes.
        public static IEnumerable<FieldInfo> Of(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (IsStub(t) || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && CanSerialize(f.FieldType)))
                        yield return f;
                }
        }

        public static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Only a GameObject or a component can be cloned; Unity's Instantiate also copies
            // other objects such as a ScriptableObject, which throws here.
            if (source == null) throw new NotSupportedException("Instantiate of " + original?.GetType().Name);
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneObjects(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Transform st)
                {
                    var ct = (Transform)pair.Value;
                    ct.localPosition = st.localPosition;
                    ct.localRotation = st.localRotation;
                    ct.localScale = st.localScale;
                    if (ct is RectTransform cr && st is RectTransform sr)
                    {
                        cr.offsetMin = sr.offsetMin;
                        cr.offsetMax = sr.offsetMax;
                    }
                }
                else if (pair.Key is Component sc)
                    foreach (FieldInfo f in Of(sc.GetType())) f.SetValue(pair.Value, Copy(f.GetValue(sc), map, 0));
            }
            if (source.transform.parent != null) clone.transform.position = source.transform.position;
            Engine.Refresh(clone);
            return (T)map[original];
        }

        static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var types = source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes;
            var clone = new GameObject(source.name, types) { tag = source.tag };
            if (!source.activeSelf) clone.SetActiveSilently(false);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CloneObjects(child.gameObject, map);
                cc.transform.parentTransform = clone.transform;
                clone.transform.children.Add(cc.transform);
            }
            foreach (Component c in clone.components.Skip(1)) Engine.Track(c);
            return clone;
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case string _: return value;
                case Delegate _: return null;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 10) return value;
            if (value is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (value is IList list && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object item in list) n.Add(Copy(item, map, depth + 1));
                return n;
            }
            if (value is IDictionary dict)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) n[e.Key] = Copy(e.Value, map, depth + 1);
                return n;
            }
            if (!t.IsSerializable) return value;
            object copy = New(t);
            foreach (FieldInfo f in Of(t)) f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
            return copy;
        }

        // ---- JsonUtility ----

        public static string ToJson(object obj)
        {
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object v)
        {
            switch (v)
            {
                case null: sb.Append("null"); return;
                case string s: sb.Append(JsonSerializer.Serialize(s)); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case Enum e: sb.Append(Convert.ToInt64(e)); return;
                case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); return;
                case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); return;
                case IConvertible c when v.GetType().IsPrimitive: sb.Append(c.ToString(CultureInfo.InvariantCulture)); return;
                // Any UnityEngine.Object, even the one handed to ToJson, is written as {}; Unity
                // writes a reference field as {"instanceID":N} and writes out the fields of a
                // MonoBehaviour or ScriptableObject passed in.
                case Object _: sb.Append("{}"); return;
                case IList l:
                    sb.Append('[');
                    for (int i = 0; i < l.Count; i++) { if (i > 0) sb.Append(','); Write(sb, l[i]); }
                    sb.Append(']');
                    return;
            }
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Of(v.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                sb.Append(JsonSerializer.Serialize(f.Name)).Append(':');
                object value = f.GetValue(v);
                // Unity writes no nulls: an empty string, list or object stands in their place.
                if (value == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                    value = f.FieldType == typeof(string) ? "" : f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : New(f.FieldType);
                Write(sb, value);
            }
            sb.Append('}');
        }

        public static object FromJson(string json, Type type)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            return Read(doc.RootElement, type);
        }

        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t.IsArray)
            {
                Array a = Array.CreateInstance(t.GetElementType(), e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray()) a.SetValue(Read(item, t.GetElementType()), i++);
                return a;
            }
            if (IsList(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in e.EnumerateArray()) l.Add(Read(item, t.GetGenericArguments()[0]));
                return l;
            }
            // A type derived from UnityEngine.Object is built and filled here like a plain class,
            // while Unity's FromJson throws for such a type.
            object obj = New(t);
            foreach (FieldInfo f in Of(t))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(obj, Read(v, f.FieldType));
            return obj;
        }
    }
}

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => Stubs.Serialized.ToJson(obj);

        public static T FromJson<T>(string json) => (T)Stubs.Serialized.FromJson(json, typeof(T));
    }
}
