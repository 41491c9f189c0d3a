/*
 * Drives the renderer side of the ucbook extension and checks what reaches the browser and what
 * runs in the page. Renderer.Start has CefRuntime.Initialize run the entry point of
 * Cef3Process.exe in this process. Each test then creates a CefWebBrowser, and its handle creation
 * makes the browser, starts WebKit once per process and notifies the render process handler. Page
 * calls go through the main frame's V8 context. Messages sent to the browser land in Client, and
 * messages sent to the renderer leave scripts on the frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QualaRex.WebBrowser.webkit;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using Xunit;

namespace Tests
{
    internal static class Renderer
    {
        /// <summary>
        /// Starts CEF with Cef3Process.exe as the browser's subprocess, so that its DefaultCefApp
        /// is the renderer's app.
        /// </summary>
        public static void Start()
        {
            // If Cef3Process.exe is missing, Initialize uses the render process handler of the
            // WebkitCefApp passed here instead.
            var settings = new CefSettings { BrowserSubprocessPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cef3Process.exe") };
            CefRuntime.Initialize(new CefMainArgs(new string[0]), settings, new WebkitCefApp());
        }

        public static CefFrame Frame(CefWebBrowser view)
        {
            return view.Browser.GetMainFrame();
        }

        /// <summary>
        /// Calls a native function of the ucbook extension, as the page's script does.
        /// </summary>
        public static void Call(CefWebBrowser view, string name, params CefV8Value[] arguments)
        {
            Frame(view).V8Context.CallNative("ucbook", name, arguments);
        }
    }

    public class Cef3ProcessTests : IDisposable
    {
        private readonly Client client = new Client();
        private readonly CefWebBrowser view;

        public Cef3ProcessTests()
        {
            Renderer.Start();
            view = new CefWebBrowser { Client = client };
            // Reading Handle forces the handle to be created, which creates the browser and loads
            // about:blank, since StartUrl is unset.
            Assert.NotEqual(IntPtr.Zero, view.Handle);
        }

        public void Dispose()
        {
            view.Dispose();
        }

        /// <summary>
        /// The browser's side: keeps the messages of pages and answers getProperty.
        /// </summary>
        private class Client : CefClient
        {
            public readonly List<string> Received = new List<string>();

            protected override bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
            {
                if (message.Name == "ucbook_getProperty")
                {
                    // The answer echoes the int in slot 0 and the property name in slot 1 and adds
                    // a value; for "color" that is "value of color", which the getProperty test
                    // expects its callback to receive.
                    var answer = CefProcessMessage.Create(message.Name);
                    answer.Arguments.SetInt(0, message.Arguments.GetInt(0));
                    answer.Arguments.SetString(1, message.Arguments.GetString(1));
                    answer.Arguments.SetString(2, "value of " + message.Arguments.GetString(1));
                    browser.SendProcessMessage(CefProcessId.Renderer, answer);
                }
                else
                {
                    Received.Add(message.Name + ": " + message.Arguments.GetString(0));
                }
                return true;
            }
        }

        private class Callback : CefV8Handler
        {
            public string Value;

            protected override bool Execute(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception)
            {
                Value = arguments[0].GetStringValue();
                returnValue = null;
                exception = null;
                return true;
            }
        }

        [Fact]
        public void PagePostsReachTheBrowser()
        {
            Renderer.Call(view, "ucbook_postFunctionMessage", CefV8Value.CreateString("run it"));
            Renderer.Call(view, "ucbook_postWebPageMessage", CefV8Value.CreateString("hello"));

            // Each post reaches the browser as a message with one of these names, carrying the
            // page's text as argument 0, in the order of the calls.
            Assert.Equal(new[] { "ucbook_FuctionMessage: run it", "ucbook_WebPageMessage: hello" }, client.Received);
        }

        [Fact]
        public void BrowserMessagesRunInThePageEscaped()
        {
            var message = CefProcessMessage.Create("ucbook_WebPageMessage");
            message.Arguments.SetString(0, "it's \"a\\b\"\nend");
            view.Browser.SendProcessMessage(CefProcessId.Renderer, message);
            // Traced: the text it's "a\b", a newline, end becomes the literal 'it\'s
            // \"a\\b\"\nend', so quotes, backslashes and the newline stay inside the string.
            Assert.Equal("ucbook.onWebPageMessage('it\\'s \\\"a\\\\b\\\"\\nend');", Renderer.Frame(view).Scripts.Last());

            message = CefProcessMessage.Create("ucbook_FuctionMessage");
            message.Arguments.SetString(0, "go('x');");
            view.Browser.SendProcessMessage(CefProcessId.Renderer, message);
            // A function message runs its text as script unchanged, with no wrapper.
            Assert.Equal("go('x');", Renderer.Frame(view).Scripts.Last());
        }

        [Fact]
        public void GetPropertyCallsBackWithTheBrowsersAnswer()
        {
            var callback = new Callback();
            Renderer.Call(view, "ucbook_getProperty", CefV8Value.CreateString("color"), CefV8Value.CreateFunction("done", callback));

            // The value is read right after Call, so the round trip to Client and back has
            // finished by the time Call returns.
            Assert.Equal("value of color", callback.Value);
        }

        [Fact]
        public void WrongArgumentsAndUnknownNamesThrow()
        {
            foreach (string name in new[] { "ucbook_getProperty", "ucbook_loadLocal", "ucbook_postWebPageMessage", "ucbook_postFunctionMessage" })
            {
                var error = Assert.Throws<CefV8Exception>(() => Renderer.Call(view, name));
                // Called with no arguments, each of these names rejects the call with the same
                // message.
                Assert.Equal("Invalid arguments", error.Message);
            }
            Assert.Equal("Not implemented: ucbook_other", Assert.Throws<CefV8Exception>(() => Renderer.Call(view, "ucbook_other")).Message);
            // None of the failing calls sent anything to the browser.
            Assert.Empty(client.Received);
        }

        [Fact]
        public void LoadLocalLoadsTheFileBesideTheProgramFolder()
        {
            Renderer.Call(view, "ucbook_loadLocal", CefV8Value.CreateString("pages/a.html"));

            string parent = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')).FullName;
            Assert.Equal(new Uri(Path.Combine(parent, "pages", "a.html")).ToString(), Renderer.Frame(view).Url);
        }
    }
}
