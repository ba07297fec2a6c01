/*
 * Method invokers cached per MethodInfo, through which the remoting catalogue calls the methods
 * of a receiver. An invoker runs the method by reflection, so ref and out values come back in the
 * argument array, and an exception thrown by the method comes out as it is.
 */
using System.Collections.Concurrent;
using System.Reflection;

namespace FastReflectionLib
{
    public interface IMethodInvoker
    {
        object Invoke(object instance, params object[] parameters);
    }

    public class MethodInvoker : IMethodInvoker
    {
        MethodInfo mMethod;

        public MethodInvoker(MethodInfo method)
        {
            mMethod = method;
        }

        public object Invoke(object instance, params object[] parameters)
        {
            return mMethod.Invoke(instance, BindingFlags.DoNotWrapExceptions, null, parameters, null);
        }
    }

    public class MethodInvokerCache
    {
        ConcurrentDictionary<MethodInfo, IMethodInvoker> mInvokers = new ConcurrentDictionary<MethodInfo, IMethodInvoker>();

        public IMethodInvoker Get(MethodInfo method)
        {
            return mInvokers.GetOrAdd(method, m => new MethodInvoker(m));
        }
    }

    public static class FastReflectionCaches
    {
        public static readonly MethodInvokerCache MethodInvokerCache = new MethodInvokerCache();
    }
}
