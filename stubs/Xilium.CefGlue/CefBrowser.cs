// Stand-in for Xilium.CefGlue's browser, frame, client and process messages (see CefRuntime.cs).
// A frame loads no page: it keeps its URL and the scripts run in it, and writes each script to
// the console. Process messages go straight to the handler of the other side.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Xilium.CefGlue
{
    public enum CefProcessId
    {
        Browser,
        Renderer
    }

    public enum CefState
    {
        Default,
        Enabled,
        Disabled
    }

    public sealed class CefBrowserSettings
    {
        public CefState UniversalAccessFromFileUrls { get; set; }
        public CefState WebSecurity { get; set; }
        public int DefaultFontSize { get; set; }
    }

    public sealed class CefProcessMessage
    {
        private CefProcessMessage(string name)
        {
            Name = name;
            Arguments = new CefListValue();
        }

        public static CefProcessMessage Create(string name)
        {
            return new CefProcessMessage(name);
        }

        public string Name { get; private set; }

        public CefListValue Arguments { get; private set; }
    }

    public sealed class CefListValue
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public bool SetString(int index, string value)
        {
            values[index] = value;
            return true;
        }

        public bool SetInt(int index, int value)
        {
            values[index] = value;
            return true;
        }

        public string GetString(int index)
        {
            return (string)values[index];
        }

        public int GetInt(int index)
        {
            return (int)values[index];
        }
    }

    public abstract class CefClient
    {
        protected internal virtual CefLoadHandler GetLoadHandler()
        {
            return null;
        }

        protected internal virtual bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            return false;
        }
    }

    public abstract class CefLoadHandler
    {
        protected internal virtual void OnLoadStart(CefBrowser browser, CefFrame frame)
        {
        }

        protected internal virtual void OnLoadEnd(CefBrowser browser, CefFrame frame, int httpStatusCode)
        {
        }
    }

    public sealed class CefBrowser
    {
        private readonly CefFrame mainFrame;

        internal CefBrowser(CefClient client, Control host)
        {
            Client = client;
            Host = host;
            mainFrame = new CefFrame(this);
        }

        internal CefClient Client { get; private set; }

        internal Control Host { get; private set; }

        public CefFrame GetMainFrame()
        {
            return mainFrame;
        }

        public void StopLoad()
        {
        }

        /// <summary>
        /// Delivers the message to the renderer's handler or to the browser's client.
        /// </summary>
        public bool SendProcessMessage(CefProcessId target, CefProcessMessage message)
        {
            if (target == CefProcessId.Renderer)
            {
                var handler = CefRuntime.RenderProcessHandler;
                return handler != null && handler.OnProcessMessageReceived(this, CefProcessId.Browser, message);
            }
            return Client != null && Client.OnProcessMessageReceived(this, CefProcessId.Renderer, message);
        }
    }

    public sealed class CefFrame
    {
        private bool loading;

        internal CefFrame(CefBrowser browser)
        {
            Browser = browser;
            V8Context = new CefV8Context(this);
            Scripts = new List<string>();
        }

        internal CefBrowser Browser { get; private set; }

        public string Url { get; private set; }

        public CefV8Context V8Context { get; private set; }

        /// <summary>
        /// The scripts run in this frame, in order.
        /// </summary>
        public IList<string> Scripts { get; private set; }

        /// <summary>
        /// Sets the URL and tells the client's load handler that loading started and ended. A
        /// load asked for by the handler replaces this one and follows it, as in CEF's queue.
        /// </summary>
        public void LoadUrl(string url)
        {
            Url = url;
            Browser.Host.Invalidate();
            var handler = Browser.Client == null ? null : Browser.Client.GetLoadHandler();
            if (handler == null || loading)
            {
                return;
            }
            loading = true;
            try
            {
                string current;
                do
                {
                    current = Url;
                    handler.OnLoadStart(Browser, this);
                    if (Url == current)
                    {
                        handler.OnLoadEnd(Browser, this, 200);
                    }
                }
                while (Url != current);
            }
            finally
            {
                loading = false;
            }
        }

        public void ExecuteJavaScript(string code, string url, int line)
        {
            Run(code);
        }

        internal void Run(string code)
        {
            Scripts.Add(code);
            Console.WriteLine("script: " + code);
        }
    }
}
