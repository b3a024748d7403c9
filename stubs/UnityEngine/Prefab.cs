/*
 * Stand-in for Unity's prefab assets: builds a template GameObject (not in the scene) from a
 * JSON prefab file (StreamingAssets/prefabs/<Name>.prefab). This is the prefab format: an object is
 * { "name", "active", "anchoredPosition", "sizeDelta", "localScale", "rotation" (z degrees),
 * "components", "children" }; a component is { "type": ClassName, field or property: value }.
 * Values are numbers, booleans, strings, enums by name, [x, y] vectors, [r, g, b, a] colours, JSON
 * arrays and objects for [Serializable] classes. Object fields take a path inside the prefab
 * ("" is the root, "Root/BtnNo") or "@bundle/asset" ("@textures/Ch0"); UnityEvent fields (a
 * Button's onClick, a Slider's onValueChanged, an EventTrigger's entries) take a list of
 * persistent calls { "target": path, "method": "Component.Method", "arg": value }.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Prefab
    {
        static Dictionary<string, Type> s_Types;

        internal static GameObject Load(string file)
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
            {
                var pending = new List<(Component, JsonElement)>();
                GameObject root = Build(doc.RootElement, null, pending);
                foreach (var (c, e) in pending)
                    foreach (JsonProperty p in e.EnumerateObject())
                        if (p.Name != "type") Assign(c, p.Name, p.Value, root, file);
                return root;
            }
        }

        static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> pending)
        {
            GameObject go = new GameObject(e.GetProperty("name").GetString(), false);
            RectTransform t = (RectTransform)go.transform;
            if (e.TryGetProperty("active", out JsonElement v)) go.m_ActiveSelf = v.GetBoolean();
            if (e.TryGetProperty("anchoredPosition", out v)) t.anchoredPosition = (Vector2)Value(v, typeof(Vector2), null, null);
            if (e.TryGetProperty("sizeDelta", out v)) t.sizeDelta = (Vector2)Value(v, typeof(Vector2), null, null);
            if (e.TryGetProperty("localScale", out v)) t.localScale = Vector(v);
            if (e.TryGetProperty("rotation", out v)) t.localRotation = Quaternion.Euler(0, 0, v.GetSingle());
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (e.TryGetProperty("components", out v))
                foreach (JsonElement c in v.EnumerateArray())
                    pending.Add((Defaults(go.Attach((Component)Activator.CreateInstance(Resolve(c.GetProperty("type").GetString()), true))), c));
            if (e.TryGetProperty("children", out v))
                foreach (JsonElement c in v.EnumerateArray()) Build(c, t, pending);
            return go;
        }

        // Unity's serialized defaults: empty arrays, lists and strings, and objects of the
        // [Serializable] classes, rather than null.
        static T Defaults<T>(T o)
        {
            foreach (FieldInfo f in Fields.Serialized(o.GetType()))
            {
                if (f.GetValue(o) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                Type e = Fields.ElementType(f.FieldType);
                if (f.FieldType.IsArray) f.SetValue(o, Array.CreateInstance(e, 0));
                else if (f.FieldType == typeof(string)) f.SetValue(o, "");
                else f.SetValue(o, e != null ? Activator.CreateInstance(f.FieldType) : Defaults(Fields.Create(f.FieldType)));
            }
            return o;
        }

        static void Assign(object target, string name, JsonElement v, GameObject root, string file)
        {
            Type type = target.GetType();
            FieldInfo f = Fields.Find(type, name);
            if (f != null)
            {
                f.SetValue(target, Value(v, f.FieldType, root, f.GetValue(target)));
                return;
            }
            // Unlike Unity serialization, which stores fields only, this loader also sets a public
            // property when no serialized field has the name, and silently skips a property that
            // has no setter.
            PropertyInfo p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (p == null) throw new InvalidDataException(file + ": " + type.Name + " has no field " + name);
            object value = Value(v, p.PropertyType, root, p.GetValue(target));
            if (p.CanWrite) p.SetValue(target, value);
        }

        static object Value(JsonElement v, Type t, GameObject root, object existing)
        {
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                UnityEventBase ev = (UnityEventBase)(existing ?? Fields.Create(t));
                foreach (JsonElement call in v.EnumerateArray())
                {
                    string[] method = call.GetProperty("method").GetString().Split('.');
                    GameObject go = Find(root, call.GetProperty("target").GetString());
                    Object target = go.GetComponent(method[0]);
                    if (target == null) throw new InvalidDataException(go.name + " has no " + method[0]);
                    string arg = call.TryGetProperty("arg", out JsonElement a) ? a.GetRawText() : null;
                    ev.m_Calls.Add(new PersistentCall { m_Target = target, m_MethodName = method[1], m_Argument = arg });
                }
                return ev;
            }
            if (typeof(Object).IsAssignableFrom(t)) return v.ValueKind == JsonValueKind.Null ? null : Reference(v.GetString(), t, root);
            if (t == typeof(Vector3)) return Vector(v);
            if (t == typeof(Color))
            {
                float[] c = (float[])JsonUtility.Read(v, typeof(float[]));
                return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1);
            }
            if (t == typeof(Vector2))
            {
                float[] c = (float[])JsonUtility.Read(v, typeof(float[]));
                return new Vector2(c[0], c[1]);
            }
            Type element = Fields.ElementType(t);
            if (element != null)
            {
                IList list = t.IsArray ? Array.CreateInstance(element, v.GetArrayLength()) : (IList)Activator.CreateInstance(t);
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray())
                {
                    object value = Value(item, element, root, null);
                    if (t.IsArray) list[i++] = value;
                    else list.Add(value);
                }
                return list;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                object o = existing ?? Defaults(Fields.Create(t));
                foreach (JsonProperty p in v.EnumerateObject()) Assign(o, p.Name, p.Value, root, t.Name);
                return o;
            }
            return JsonUtility.Read(v, t);
        }

        static Vector3 Vector(JsonElement v)
        {
            float[] c = (float[])JsonUtility.Read(v, typeof(float[]));
            return new Vector3(c[0], c[1], c.Length > 2 ? c[2] : 1);
        }

        static GameObject Find(GameObject root, string path)
        {
            Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null) throw new InvalidDataException(root.name + " has no object " + path);
            return t.gameObject;
        }

        static Object Reference(string s, Type t, GameObject root)
        {
            if (s.StartsWith("@"))
            {
                string[] parts = s.Substring(1).Split('/');
                AssetBundle bundle = AssetBundle.Get(parts[0]);
                Object asset = bundle == null ? null : bundle.LoadAsset(parts[1], t);
                if (asset == null) throw new InvalidDataException("missing asset " + s);
                return asset;
            }
            GameObject go = Find(root, s);
            if (t == typeof(GameObject)) return go;
            Component c = go.GetComponent(t);
            if (c == null) throw new InvalidDataException(go.name + " has no " + t.Name);
            return c;
        }

        static Type Resolve(string name)
        {
            if (s_Types == null)
            {
                s_Types = new Dictionary<string, Type>();
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (Type t in asm.GetTypes())
                        if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) s_Types[t.Name] = t;
            }
            if (s_Types.TryGetValue(name, out Type found)) return found;
            throw new InvalidDataException("unknown component type " + name);
        }
    }
}
