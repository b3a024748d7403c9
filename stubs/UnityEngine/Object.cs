/*
 * Stand-in for Unity's object model: Object (destroyed objects compare equal to null), GameObject
 * with components and active flags, Component, Behaviour, MonoBehaviour (messages found by
 * reflection, coroutines), SendMessage and the attributes the scripts use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored here: AddComponent never adds it, whereas Unity adds any
        /// missing required component when the script is added.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        string m_Name;
        internal bool m_Destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only a GameObject can be cloned in this stub, and any other object, a component
        /// included, makes Cloner throw; Unity clones a component's whole GameObject and returns
        /// the copy of that component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);

        /// <summary>
        /// Destruction takes effect at once here, with the component removed and the objects
        /// comparing equal to null straight away, whereas Unity defers it to the end of the current
        /// frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyTree(true);
            else if (obj is Component c && !(c is Transform))
            {
                c.gameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_InScene = inScene;
            // Every object gets a RectTransform here, whereas a new GameObject in Unity gets a
            // plain Transform.
            Attach(new RectTransform());
            if (inScene) Host.AddRoot(this);
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            // Only Awake is sent on activation, and nothing on deactivation; Unity also calls
            // OnEnable when an object becomes active and OnDisable when it goes inactive.
            if (value && activeInHierarchy) AwakeTree();
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            if (m_InScene && activeInHierarchy && c is MonoBehaviour mb) mb.CallAwake();
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T t) return t;
            return default(T);
        }
        internal Component GetComponent(string typeName)
        {
            foreach (Component c in m_Components)
                for (Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == typeName) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }
        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_Components) if (c is T t) list.Add(t);
            foreach (Transform child in transform.m_Children) child.gameObject.CollectInChildren(list, includeInactive);
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                    MethodInfo m = Messages.Find(c.GetType(), methodName, value);
                    if (m == null) continue;
                    received = true;
                    Messages.Invoke(m, c, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Awake for every behaviour under this object that never had it, as Unity does when an
        // object first becomes active in the scene.
        internal void AwakeTree()
        {
            if (!m_InScene || !activeInHierarchy) return;
            foreach (Component c in m_Components.ToArray()) if (c is MonoBehaviour mb) mb.CallAwake();
            foreach (Transform child in transform.m_Children.ToArray()) child.gameObject.AwakeTree();
        }

        internal void DestroyTree(bool detach)
        {
            if (detach)
            {
                if (transform.m_Parent != null) transform.m_Parent.m_Children.Remove(transform);
                else Host.RemoveRoot(this);
            }
            foreach (Transform child in transform.m_Children) child.gameObject.DestroyTree(false);
            foreach (Component c in m_Components) c.m_Destroyed = true;
            m_Destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_GameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        /// <summary>
        /// Setting enabled only stores the flag here; Unity also calls OnEnable or OnDisable when
        /// the flag changes on an active object.
        /// </summary>
        public virtual bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;

        internal void CallAwake()
        {
            if (m_Awoken) return;
            m_Awoken = true;
            MethodInfo awake = Messages.Find(GetType(), "Awake", null);
            if (awake != null) Messages.Invoke(awake, this, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine coroutine) { if (coroutine != null) coroutine.m_Stopped = true; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Stopped, m_Done;
        internal float m_WaitUntil = -1, m_WaitUntilReal = -1;
        internal int m_WaitFrame;
        internal object m_Current;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal float m_Seconds;
        public WaitForSecondsRealtime(float time) { m_Seconds = time; }
    }

    // Finds the methods that messages call by name: public or private, inherited too.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, object value)
        {
            int want = value == null ? 0 : 1;
            return Find(type, name, want) ?? Find(type, name, 1 - want);
        }

        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_Cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == paramCount) { found = m; break; }
            s_Cache[key] = found;
            return found;
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }
}
