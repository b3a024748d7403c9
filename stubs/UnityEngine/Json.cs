/*
 * Stand-in for Unity's JsonUtility: reads the serialized fields of plain classes (generic ones
 * too), nested [Serializable] classes, arrays and lists, and writes the game's save dictionaries,
 * with ISerializationCallbackReceiver called around it. Objects are made without running a
 * constructor that takes parameters; empty text gives null.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement, type);
        }

        internal static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt32());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t)) return null;
            // Lists and arrays are read even as the top-level value, which Unity's JsonUtility
            // does not accept.
            Type element = Fields.ElementType(t);
            if (element != null)
            {
                int n = e.GetArrayLength(), i = 0;
                IList list = t.IsArray ? Array.CreateInstance(element, n) : (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in e.EnumerateArray())
                {
                    if (t.IsArray) list[i++] = Read(item, element);
                    else list.Add(Read(item, element));
                }
                return list;
            }
            object o = Fields.Create(t);
            foreach (FieldInfo f in Fields.Serialized(t))
                if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(o, Read(v, f.FieldType));
            if (o is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            return o;
        }

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null) return "";
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint }))
                    Write(w, obj, obj.GetType());
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Numbers, booleans and enums have no case of their own here, while Unity's ToJson writes
        /// them as plain JSON values.
        /// </summary>
        static void Write(Utf8JsonWriter w, object value, Type t)
        {
            // What the game writes: objects of string lists (its save dictionaries).
            if (t == typeof(string)) w.WriteStringValue((string)value ?? "");
            else if (Fields.ElementType(t) != null)
            {
                w.WriteStartArray();
                if (value != null) foreach (object item in (IEnumerable)value) Write(w, item, Fields.ElementType(t));
                w.WriteEndArray();
            }
            else
            {
                if (value is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
                w.WriteStartObject();
                foreach (FieldInfo f in Fields.Serialized(t))
                {
                    w.WritePropertyName(f.Name);
                    Write(w, f.GetValue(value), f.FieldType);
                }
                w.WriteEndObject();
            }
        }
    }
}
