using System;
using System.IO;
using System.Windows.Forms;
using Xilium.CefGlue;

namespace Cef3Process
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            DefaultCefApp.WriteLog("Cef3Process: started");
            // Load CEF library and call ExecuteProcess (very important!)
            CefRuntime.Load(); // Load runtime
            var mainArgs = new CefMainArgs(args);

            var app = new DefaultCefApp();
            // Returns -1 only in the browser process. A renderer or other child process runs to
            // completion inside this call and returns its own exit code.
            var exitCode = CefRuntime.ExecuteProcess(mainArgs, app); // Execute
            DefaultCefApp.WriteLog("Cef3Process: CefRuntime.ExecuteProcess return: " + exitCode);
            if (exitCode != -1)
            {
                // This is a CEF child process; it has finished its work.
                return exitCode;
            }

            // Configure the CEF runtime.
            var settings = new CefSettings
            {
                SingleProcess = false,
                MultiThreadedMessageLoop = true,
                LogSeverity = CefLogSeverity.Default,
                LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Cef3Process.log")
            };
            settings.RemoteDebuggingPort = 7777;
            // Must come after ExecuteProcess and before the form creates its CefWebBrowser.
            CefRuntime.Initialize(mainArgs, settings, app);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // MultiThreadedMessageLoop is set true above, so this branch never runs and CEF pumps
            // messages on its own thread.
            if (!settings.MultiThreadedMessageLoop)
            {
                // The MessageLoopWork function only needs to be called to perform one pass of the CEF message loop
                Application.Idle += (sender, e) => CefRuntime.DoMessageLoopWork();
            }
            Application.Run(new BrowserForm());

            CefRuntime.Shutdown();

            return 0;
        }
    }
}
