/*
 * Stand-in for UnityEngine.Events: UnityEvent and UnityEvent<T> with runtime listeners and the
 * persistent calls a prefab wires (a target object, a method name and an optional argument),
 * and the SceneManagement namespace, which the debug screenshot script imports.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        /// <summary>The argument as JSON text, or null to pass the event's own value.</summary>
        [SerializeField] internal string m_Argument;

        internal void Invoke(object dynamicArgument, bool hasDynamic)
        {
            if (m_Target == null) return;
            bool withArg = m_Argument != null || hasDynamic;
            MethodInfo m = Messages.Find(m_Target.GetType(), m_MethodName, withArg ? 1 : 0)
                ?? Messages.Find(m_Target.GetType(), m_MethodName, withArg ? 0 : 1);
            if (m == null) throw new MissingMethodException(m_Target.GetType().Name, m_MethodName);
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type p = m.GetParameters()[0].ParameterType;
                if (m_Argument == null) args = new[] { dynamicArgument };
                else using (JsonDocument doc = JsonDocument.Parse(m_Argument)) args = new[] { JsonUtility.Read(doc.RootElement, p) };
            }
            Messages.Invoke(m, m_Target, args);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_Calls = new List<PersistentCall>();

        protected void InvokePersistent(object argument, bool hasArgument)
        {
            foreach (PersistentCall call in m_Calls.ToArray()) call.Invoke(argument, hasArgument);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_Listeners.Add(call);
        public void RemoveAllListeners() => m_Listeners.Clear();
        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction a in m_Listeners.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_Listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (UnityAction<T0> a in m_Listeners.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Empty in this stub, unlike Unity, whose SceneManager has members such as LoadScene and
    /// GetActiveScene.
    /// </summary>
    public static class SceneManager { }
}
