/*
 * Stands in for Unity's bridges to the phone and to its analytics service. There is no Java side
 * here: an AndroidJavaClass or AndroidJavaObject can be made, a static field reads as its default,
 * and each call throws (the callers catch and log it). Analytics events are dropped.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string mName;

        public AndroidJavaObject(string className)
        {
            mName = className;
        }

        protected Exception NoJava(string method)
        {
            return new NotSupportedException("no Java side for " + mName + "." + method);
        }

        public void Call(string methodName, params object[] args)
        {
            throw NoJava(methodName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw NoJava(methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            throw NoJava(methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw NoJava(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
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
