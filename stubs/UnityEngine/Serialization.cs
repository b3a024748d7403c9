/*
 * Stand-in for Unity's serialization rules and Object.Instantiate. A field is serialized when it
 * is public or [SerializeField], not static, readonly or [NonSerialized], and of a type Unity can
 * store: primitives, enums, strings, Unity objects, [Serializable] classes and structs, and
 * arrays or lists of these. Instantiate clones a whole hierarchy: new components, serialized
 * fields copied, and references into the cloned hierarchy pointed at the clones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Fields
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Serialized(Type type)
        {
            if (s_Cache.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly
                        && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType))
                        list.Add(f);
            return s_Cache[type] = list.ToArray();
        }

        internal static FieldInfo Find(Type type, string name)
        {
            foreach (FieldInfo f in Serialized(type)) if (f.Name == name) return f;
            return null;
        }

        internal static Type ElementType(Type t) =>
            t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            Type e = ElementType(t);
            if (e != null) return ElementType(e) == null && IsSerializable(e);
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        // Makes an object of a [Serializable] class: its constructor when it has one without
        // parameters, else none at all.
        internal static object Create(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original)
        {
            if (original is GameObject go) return CloneTree(go);
            throw new ArgumentException("The Object you want to instantiate is null.");
        }

        static GameObject CloneTree(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CreateCopies(original, null, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    foreach (FieldInfo f in Fields.Serialized(from.GetType()))
                        f.SetValue(pair.Value, CopyValue(f.GetValue(from), f.FieldType, map));
            clone.AwakeTree();
            return clone;
        }

        static GameObject CreateCopies(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, parent == null);
            copy.m_ActiveSelf = original.m_ActiveSelf;
            map[original] = copy;
            Transform from = original.transform, to = copy.transform;
            map[from] = to;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalScale = from.m_LocalScale;
            to.m_LocalRotation = from.m_LocalRotation;
            ((RectTransform)to).m_SizeDelta = ((RectTransform)from).m_SizeDelta;
            if (parent != null)
            {
                to.m_Parent = parent;
                parent.m_Children.Add(to);
            }
            for (int i = 1; i < original.m_Components.Count; i++)
                map[original.m_Components[i]] = copy.Attach((Component)Activator.CreateInstance(original.m_Components[i].GetType(), true));
            foreach (Transform child in from.m_Children) CreateCopies(child.gameObject, to, map);
            return copy;
        }

        internal static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            // A null array, list, string or [Serializable] object stays null in the clone, whereas
            // Unity's serialization gives back an empty array, list or string, or a new object,
            // when it copies one.
            if (value == null) return null;
            if (value is Object o) return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is string || value.GetType().IsValueType) return value;
            Type e = Fields.ElementType(type);
            if (type.IsArray)
            {
                Array from = (Array)value, to = Array.CreateInstance(e, from.Length);
                for (int i = 0; i < from.Length; i++) to.SetValue(CopyValue(from.GetValue(i), e, map), i);
                return to;
            }
            if (e != null)
            {
                IList to = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) to.Add(CopyValue(item, e, map));
                return to;
            }
            object copy = Fields.Create(value.GetType());
            foreach (FieldInfo f in Fields.Serialized(value.GetType()))
                f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map));
            return copy;
        }
    }
}
