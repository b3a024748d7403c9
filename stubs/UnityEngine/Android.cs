/*
 * Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass). There is no Java
 * here: each call is logged with its arguments, and a call that returns a value answers that
 * type's default (false for bool).
 */
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        void Log(string member, object[] args) =>
            Debug.Log(string.Format("Android {0}.{1}({2})", m_ClassName, member, string.Join(", ", args ?? new object[0])));

        public void Call(string methodName, params object[] args) => Log(methodName, args);
        public T Call<T>(string methodName, params object[] args)
        {
            Log(methodName, args);
            return default(T);
        }
        public void CallStatic(string methodName, params object[] args) => Log(methodName, args);
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(m_ClassName + "." + fieldName);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
