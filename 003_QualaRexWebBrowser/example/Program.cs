/*
 * Starts the webkit engine and one embedded browser, loads greeting.html from the program folder,
 * and shows it in a form. Once the form is shown, it sends one function message through the main
 * frame's V8 context, as the page's own script would, and then closes the form. Closing ends
 * Application.Run, and leaving the using block disposes the manager after the form is gone. The
 * manager calls run in a fixed order: kernel init, kernel start, browser init, and only then
 * GetBrowser, matching IBrowserKernel's rule that the engine starts before its browsers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QualaRex.WebBrowser;
using QualaRex.WebBrowser.Interfaces;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;

namespace BrowserExample
{
    /// <summary>
    /// Shows a page of its own in the webkit browser, and does the page's part once: it calls
    /// the page's Greet from "script", and the result goes back to the page as a script; then it
    /// ends.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            using (var manager = new BrowserManager(BrowserType.webkit))
            {
                manager.KernelInit(args);
                manager.KernelStart("example");
                manager.BrowserInit();
                IBrowser browser = manager.GetBrowser(BrowserMode.embed);
                browser.Navigate(new GreetingPage());

                var form = new Form { Text = "QualaRex.WebBrowser example", ClientSize = new Size(640, 200) };
                browser.View.Dock = DockStyle.Fill;
                form.Controls.Add(browser.View);
                // Shown fires after the view is inside the form and the page has been navigated,
                // so the message goes to a page that is already set.
                form.Shown += (sender, e) =>
                {
                    // As the page's ucbook.postFunctionMessage would call it.
                    string message = JsonHelper.SerializeMsg("jsmg_1", "onGreet", "Greet", new object[] { "world" });
                    CefFrame frame = ((CefWebBrowser)browser.View).Browser.GetMainFrame();
                    // The message names the page method Greet with the one argument "world". Greet
                    // returns "Hello, " + name, so the result that goes back to the page as a
                    // script is "Hello, world".
                    frame.V8Context.CallNative("ucbook", "ucbook_postFunctionMessage", CefV8Value.CreateString(message));
                    // BeginInvoke queues Close to run after this handler returns, so the form
                    // closes on a later turn of the message loop rather than inside Shown.
                    form.BeginInvoke(new Action(form.Close));
                };
                Application.Run(form);
            }
        }

        private class GreetingPage : WebPage
        {
            public GreetingPage()
                : base("greeting", new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "greeting.html")).ToString())
            {
            }

            public string Greet(string name, string id)
            {
                Console.WriteLine("page: Greet(" + name + ", " + id + ")");
                return "Hello, " + name;
            }

            public override void CalleePageLoading()
            {
                Console.WriteLine("page: loading");
            }

            public override void CalleePageLoaded()
            {
                Console.WriteLine("page: loaded");
            }

            public override void CalleeMessageReceived(string messagebody)
            {
                Console.WriteLine("page: message " + messagebody);
            }

            /// <summary>
            /// Gives a script that logs the frame's URI; WebPage's own version gives an empty
            /// string, which injects nothing.
            /// </summary>
            public override string GetInjectFrameJs(Uri uri)
            {
                return "console.log('injected into " + uri + "');";
            }
        }
    }
}
