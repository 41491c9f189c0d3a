// Replacement for FastReflectionLib, which no registry serves: a cache that keeps one invoker
// per method; the invoker calls its method through reflection.
using System.Collections.Concurrent;
using System.Reflection;

namespace FastReflectionLib
{
    public static class FastReflectionCaches
    {
        private static readonly MethodInvokerCache methodInvokerCache = new MethodInvokerCache();

        public static MethodInvokerCache MethodInvokerCache
        {
            get { return methodInvokerCache; }
        }
    }

    public class MethodInvokerCache
    {
        private readonly ConcurrentDictionary<MethodInfo, MethodInvoker> invokers = new ConcurrentDictionary<MethodInfo, MethodInvoker>();

        public MethodInvoker Get(MethodInfo key)
        {
            return invokers.GetOrAdd(key, method => new MethodInvoker(method));
        }
    }

    public class MethodInvoker
    {
        private readonly MethodInfo method;

        public MethodInvoker(MethodInfo method)
        {
            this.method = method;
        }

        public object Invoke(object instance, params object[] parameters)
        {
            return method.Invoke(instance, parameters);
        }
    }
}
