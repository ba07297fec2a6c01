/*
 * Stands in for Unity's bridges to the phone's Java side and to its analytics service. Off Android
 * (Application.platform) there is no Java side: an AndroidJavaClass or AndroidJavaObject can be
 * made, a static field reads as its default, and each call throws (the callers catch and log it).
 * On Android the Java side is the plain classes of JavaSide.cs, found by the Java class name: a
 * call runs the static or instance method of that name and argument count (none: it throws, as
 * Java's NoSuchMethodError), a static field reads that field, and a Java object given back comes
 * wrapped as an AndroidJavaObject; Dispose has no Java reference to free. Analytics events are
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string mName;
        // The Java object's stand-in; null for a class.
        internal readonly object mJava;

        public AndroidJavaObject(string className)
        {
            mName = className;
        }

        internal AndroidJavaObject(object java)
        {
            mName = java.GetType().Name;
            mJava = java;
        }

        Type javaType { get { return Application.platform != RuntimePlatform.Android ? null : mJava != null ? mJava.GetType() : JavaSide.Find(mName); } }

        object Invoke(string method, object[] args, bool isStatic)
        {
            MethodInfo m = javaType == null ? null : javaType.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .FirstOrDefault(f => f.Name == method && f.IsStatic == isStatic && f.GetParameters().Length == args.Length);
            if (m == null)
                throw new NotSupportedException("no Java side for " + mName + "." + method);
            args = args.Select(a => a is AndroidJavaObject o && o.mJava != null ? o.mJava : a).ToArray();
            JavaSide.Log(mName, method, args);
            return m.Invoke(isStatic ? null : mJava, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static T Java<T>(object value)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)(value == null ? null : new AndroidJavaObject(value)) : (T)value;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args, false);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Java<T>(Invoke(methodName, args, false));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, args, true);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Java<T>(Invoke(methodName, args, true));
        }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo f = javaType == null ? null : javaType.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            return f == null ? default(T) : Java<T>(f.GetValue(null));
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return mName;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
        }
    }
}
