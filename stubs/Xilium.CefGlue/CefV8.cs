// Stand-in for Xilium.CefGlue's V8 values and contexts (see CefRuntime.cs). There is no script
// engine: a context keeps the scripts it is given on its frame, and a page's call of a native
// function is made with CallNative, as the page's script would make it.
using System;

namespace Xilium.CefGlue
{
    public abstract class CefV8Handler
    {
        protected internal abstract bool Execute(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception);
    }

    public sealed class CefV8Exception : Exception
    {
        public CefV8Exception(string message)
            : base(message)
        {
        }
    }

    public sealed class CefV8Value
    {
        private readonly string stringValue;
        private readonly string functionName;
        private readonly CefV8Handler handler;

        private CefV8Value(string stringValue, string functionName, CefV8Handler handler)
        {
            this.stringValue = stringValue;
            this.functionName = functionName;
            this.handler = handler;
        }

        public static CefV8Value CreateString(string value)
        {
            return new CefV8Value(value, null, null);
        }

        public static CefV8Value CreateFunction(string name, CefV8Handler handler)
        {
            return new CefV8Value(null, name, handler);
        }

        public bool IsString
        {
            get { return handler == null; }
        }

        public bool IsFunction
        {
            get { return handler != null; }
        }

        public string GetStringValue()
        {
            return stringValue;
        }

        public CefV8Value ExecuteFunctionWithContext(CefV8Context context, CefV8Value obj, CefV8Value[] arguments)
        {
            return context.Call(handler, functionName, obj, arguments);
        }
    }

    public sealed class CefV8Context
    {
        private static CefV8Context current;
        private readonly CefFrame frame;

        internal CefV8Context(CefFrame frame)
        {
            this.frame = frame;
        }

        public static CefV8Context GetCurrentContext()
        {
            return current;
        }

        public CefBrowser GetBrowser()
        {
            return frame.Browser;
        }

        public bool TryEval(string code, out CefV8Value returnValue, out CefV8Exception exception)
        {
            frame.Run(code);
            returnValue = null;
            exception = null;
            return true;
        }

        /// <summary>
        /// Calls a native function of a registered extension with this context current, as a
        /// page's script does; the exception that the handler gives is thrown.
        /// </summary>
        public CefV8Value CallNative(string extensionName, string functionName, params CefV8Value[] arguments)
        {
            return Call(CefRuntime.GetExtensionHandler(extensionName), functionName, null, arguments);
        }

        internal CefV8Value Call(CefV8Handler handler, string name, CefV8Value obj, CefV8Value[] arguments)
        {
            var previous = current;
            current = this;
            try
            {
                CefV8Value returnValue;
                string exception;
                handler.Execute(name, obj, arguments, out returnValue, out exception);
                if (exception != null)
                {
                    throw new CefV8Exception(exception);
                }
                return returnValue;
            }
            finally
            {
                current = previous;
            }
        }
    }
}
