/*
 * Starts and stops the CEF runtime. Init sets WorksetDir to bin\webkit under the application base
 * directory and launches Cef3Process.exe from there. Start must follow Init, since GetPath uses
 * WorksetDir; it loads CEF, initializes it with paths under that directory and posts the cookie
 * task. Shutdown happens once, on ApplicationExit or Dispose.
 */
using System.IO;
using QualaRex.WebBrowser.Interfaces;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using QualaRex.WebBrowser.webkit;
using System;

namespace QualaRex.WebBrowser
{
    public class WebkitKernel : IBrowserKernel
    {
        private bool _isDisposed;
        public int Init(string[] args)
        {
            string baseDir = System.AppDomain.CurrentDomain.BaseDirectory;
            WorksetDir = Path.Combine(baseDir, "bin", "webkit");

            System.Diagnostics.Process.Start(GetPath("Cef3Process.exe"));
            // Always returns -1, the same value BrowserManager reports when there is no kernel.
            return -1;
        }

        public void Start(string account)
        {

            CefRuntime.Load();
            var args = new string[] { };
            var mainArgs = new CefMainArgs(args);
            var app = new WebkitCefApp();

            var exitCode = CefRuntime.ExecuteProcess(mainArgs, app, IntPtr.Zero);
            // ExecuteProcess returns -1 in the browser process; any other value means this process
            // ran as a CEF subprocess, so initialization is skipped.
            if (exitCode != -1)
                return;

            var settings = new CefSettings()
            {
                BrowserSubprocessPath = GetPath("Cef3Process.exe"),
                SingleProcess = false,
                MultiThreadedMessageLoop = true,
                LogSeverity = CefLogSeverity.Default,
                LogFile = GetPath(@"..\log\CefGlue.log"),
                CachePath = GetPath(@"..\cache\webkit\"+account),
                CommandLineArgsDisabled = true,
                Locale = "zh_CN",
                LocalesDirPath = GetPath("locales"),
                RemoteDebuggingPort = 7088,
                NoSandbox = true
            };

            CefRuntime.Initialize(mainArgs, settings, app, IntPtr.Zero);

            SetCookie();

            System.Windows.Forms.Application.ApplicationExit += new System.EventHandler((object sender, System.EventArgs e) => DisposeKernel());
        }

        public void SetCookie()
        {
            // Runs SetCookieTask on CEF's IO thread, so the runtime must be initialized first.
            CefRuntime.PostTask(CefThreadId.IO, new SetCookieTask());
        }

        public string WorksetDir
        {
            get;
            private set;
        }

        public void Dispose()
        {
            DisposeKernel();
        }

        private string GetPath(string name)
        {
            return Path.Combine(WorksetDir, name);
        }

        private void DisposeKernel()
        {
            // The flag makes the exit handler and Dispose shut CEF down at most once; it is set
            // even if Shutdown throws.
            if (!_isDisposed)
            {
                try
                {
                    CefRuntime.Shutdown();
                }
                catch (Exception)
                {
                }
                _isDisposed = true;
            }
        }
    }


}
