// Stand-in for Xilium.CefGlue, the binding of the Chromium Embedded Framework (CEF), a browser
// engine that can't run here. It has only the members that Cef3Process and QualaRex.WebBrowser
// call, and runs the browser and its renderer in one process, with no pages and no script engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Xilium.CefGlue
{
    public sealed class CefMainArgs
    {
        public CefMainArgs(string[] args)
        {
            Args = args;
        }

        public string[] Args { get; private set; }
    }

    public enum CefLogSeverity
    {
        Default
    }

    public sealed class CefSettings
    {
        public bool SingleProcess { get; set; }
        public bool MultiThreadedMessageLoop { get; set; }
        public CefLogSeverity LogSeverity { get; set; }
        public string LogFile { get; set; }
        public int RemoteDebuggingPort { get; set; }
        public string BrowserSubprocessPath { get; set; }
        public string CachePath { get; set; }
        public bool CommandLineArgsDisabled { get; set; }
        public string Locale { get; set; }
        public string LocalesDirPath { get; set; }
        public bool NoSandbox { get; set; }
    }

    public sealed class CefCommandLine
    {
    }

    public abstract class CefApp
    {
        protected internal virtual void OnBeforeCommandLineProcessing(string processType, CefCommandLine commandLine)
        {
        }

        protected internal virtual CefRenderProcessHandler GetRenderProcessHandler()
        {
            return null;
        }
    }

    public abstract class CefRenderProcessHandler
    {
        protected internal virtual void OnWebKitInitialized()
        {
        }

        protected internal virtual void OnBrowserCreated(CefBrowser browser)
        {
        }

        protected internal virtual void OnBrowserDestroyed(CefBrowser browser)
        {
        }

        protected internal virtual bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            return false;
        }
    }

    public enum CefThreadId
    {
        IO
    }

    public abstract class CefTask
    {
        protected internal abstract void Execute();
    }

    public sealed class CefCookieManager
    {
        private static readonly CefCookieManager global = new CefCookieManager();

        public static CefCookieManager GetGlobal()
        {
            return global;
        }

        /// <summary>
        /// The schemes whose cookies this manager keeps.
        /// </summary>
        public string[] SupportedSchemes { get; private set; }

        public void SetSupportedSchemes(string[] schemes)
        {
            SupportedSchemes = schemes;
        }
    }

    public static class CefRuntime
    {
        private static CefRenderProcessHandler renderProcessHandler;
        private static bool webKitInitialized;
        private static readonly Dictionary<string, CefV8Handler> extensions = new Dictionary<string, CefV8Handler>();

        public static void Load()
        {
        }

        /// <summary>
        /// Returns -1 in the browser process; a subprocess (a --type= argument) keeps app as the
        /// renderer's and returns 0.
        /// </summary>
        public static int ExecuteProcess(CefMainArgs args, CefApp application, IntPtr windowsSandboxInfo = default(IntPtr))
        {
            if (!args.Args.Any(arg => arg.StartsWith("--type=")))
            {
                return -1;
            }
            renderProcessHandler = application.GetRenderProcessHandler();
            return 0;
        }

        /// <summary>
        /// Starts the renderer: the BrowserSubprocessPath program's entry point runs in this
        /// process, as CEF starts it; without one, app is the renderer's too.
        /// </summary>
        public static void Initialize(CefMainArgs args, CefSettings settings, CefApp application, IntPtr windowsSandboxInfo = default(IntPtr))
        {
            string subprocess = settings.BrowserSubprocessPath;
            if (!string.IsNullOrEmpty(subprocess) && File.Exists(subprocess))
            {
                Assembly.LoadFrom(subprocess).EntryPoint.Invoke(null, new object[] { new[] { "--type=renderer" } });
            }
            else
            {
                renderProcessHandler = application.GetRenderProcessHandler();
            }
        }

        internal static CefRenderProcessHandler RenderProcessHandler
        {
            get { return renderProcessHandler; }
        }

        /// <summary>
        /// The renderer's WebKit starts once a process, with the first browser.
        /// </summary>
        internal static void InitializeWebKit()
        {
            if (!webKitInitialized && renderProcessHandler != null)
            {
                webKitInitialized = true;
                renderProcessHandler.OnWebKitInitialized();
            }
        }

        public static bool RegisterExtension(string extensionName, string javascriptCode, CefV8Handler handler)
        {
            extensions[extensionName] = handler;
            return true;
        }

        internal static CefV8Handler GetExtensionHandler(string extensionName)
        {
            return extensions[extensionName];
        }

        public static bool PostTask(CefThreadId threadId, CefTask task)
        {
            task.Execute();
            return true;
        }

        public static void DoMessageLoopWork()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
