/*
 * Tests the embedded webkit browser wrapper against Renderer, which exposes the view's frame URL
 * and the scripts run in it. Each test gets a fresh manager because xUnit builds the class once
 * per test and calls Dispose afterwards. The constructor starts Renderer, initialises the manager
 * and then asks for the embed browser, in that order. Tests drive a recording Page and assert on
 * its Heard list, the frame URL and newly added scripts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaRex.WebBrowser;
using QualaRex.WebBrowser.Interfaces;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using Xunit;

namespace Tests
{
    public class WebBrowserTests : IDisposable
    {
        /// <summary>
        /// Serves as the page's URL, the expected frame URL after loading and the text inside the
        /// expected injection script.
        /// </summary>
        private const string PageUrl = "file:///pages/lesson.html";
        private readonly BrowserManager manager = new BrowserManager(BrowserType.webkit);
        private readonly IBrowser browser;
        private readonly Page page = new Page();

        public WebBrowserTests()
        {
            Renderer.Start();
            manager.BrowserInit();
            browser = manager.GetBrowser(BrowserMode.embed);
        }

        public void Dispose()
        {
            manager.Dispose();
        }

        /// <summary>
        /// The cast assumes the embed webkit browser's view is a CefWebBrowser; the first test
        /// shows View becomes null once the manager is disposed.
        /// </summary>
        private CefWebBrowser View
        {
            get { return (CefWebBrowser)browser.View; }
        }

        /// <summary>
        /// ToList takes a snapshot, so a count read before an action can be compared with scripts
        /// added after it.
        /// </summary>
        private List<string> Scripts
        {
            get { return Renderer.Frame(View).Scripts.ToList(); }
        }

        /// <summary>
        /// Navigating before any load and then checking the handle makes sure the view exists
        /// before a test posts messages or scripts.
        /// </summary>
        private void Open()
        {
            browser.Navigate(page);
            Assert.NotEqual(IntPtr.Zero, View.Handle);
        }

        /// <summary>
        /// Every message carries the fixed id "jsmg_7", which Greet and Nothing record and the
        /// reply echoes back.
        /// </summary>
        private void PostFunctionMessage(string action, string callback, params object[] arguments)
        {
            Renderer.Call(View, "ucbook_postFunctionMessage", CefV8Value.CreateString(JsonHelper.SerializeMsg("jsmg_7", callback, action, arguments)));
        }

        /// <summary>
        /// Records each callback in Heard in call order, so tests can assert both which hooks ran
        /// and their sequence.
        /// </summary>
        private class Page : WebPage, IWebPageOwner
        {
            public readonly List<string> Heard = new List<string>();

            public Page()
                : base("lesson", PageUrl)
            {
            }

            /// <summary>
            /// The second parameter receives the message id, as the trace "Greet Ann jsmg_7" shows.
            /// </summary>
            public string Greet(string name, string id)
            {
                Heard.Add("Greet " + name + " " + id);
                return "Hello, " + name;
            }

            /// <summary>
            /// Returning null is the case that must produce no reply script.
            /// </summary>
            public string Nothing(string id)
            {
                Heard.Add("Nothing " + id);
                return null;
            }

            public override void CalleePageLoaded()
            {
                Heard.Add("loaded");
            }

            public override void CalleeMessageReceived(string messagebody)
            {
                Heard.Add("message " + messagebody);
            }

            /// <summary>
            /// Test 135 expects this script as the last one run after the page loads.
            /// </summary>
            public override string GetInjectFrameJs(Uri uri)
            {
                return "inject('" + uri + "');";
            }

            /// <summary>
            /// ShowPage and ClosePage are reached through DialogWebPage.Owner, as the dialog test
            /// checks.
            /// </summary>
            public void ShowPage()
            {
                Heard.Add("show");
            }

            public void ClosePage()
            {
                Heard.Add("close");
            }
        }

        [Fact]
        public void ManagerGivesTheEmbedBrowserSetsCookiesAndDisposes()
        {
            Assert.IsType<WebkitBrowser>(browser);
            // Clearing the schemes first proves that SetCookie itself sets http, https and file.
            CefCookieManager.GetGlobal().SetSupportedSchemes(null);
            manager.SetCookie();
            Assert.Equal(new[] { "http", "https", "file" }, CefCookieManager.GetGlobal().SupportedSchemes);

            // The view is captured first because browser.View is null after disposal.
            CefWebBrowser view = View;
            manager.Dispose();
            Assert.True(manager.IsDisposed);
            Assert.True(view.IsDisposed);
            Assert.Null(browser.View);
        }

        [Fact]
        public void SetBrowserTypeMakesTheKernelOfTheNewType()
        {
            // This manager is built without a type, so SetBrowserType alone decides which kernel
            // GetBrowser returns.
            using (var other = new BrowserManager())
            {
                other.SetBrowserType(BrowserType.webkit);
                Assert.IsType<WebkitBrowser>(other.GetBrowser(BrowserMode.embed));
                CefCookieManager.GetGlobal().SetSupportedSchemes(null);
                other.SetCookie();
                Assert.Equal(new[] { "http", "https", "file" }, CefCookieManager.GetGlobal().SupportedSchemes);
            }
        }

        [Fact]
        public void PageNavigatedBeforeTheBrowserExistsLoadsWhenItDoes()
        {
            Open();

            Assert.Equal(PageUrl, Renderer.Frame(View).Url);
            Assert.Equal(new[] { "loaded" }, page.Heard);
            Assert.Equal("inject('" + PageUrl + "');", Scripts.Last());

            // Reload fires the loaded hook again, while End clears CurrentPage and leaves the
            // frame on about:blank.
            browser.Reload();
            Assert.Equal(new[] { "loaded", "loaded" }, page.Heard);
            browser.End(page);
            Assert.Null(browser.CurrentPage);
            Assert.Equal("about:blank", Renderer.Frame(View).Url);
        }

        [Fact]
        public void PageLoadedOnlyForTheCurrentPagesUrl()
        {
            Open();
            // A load of a different URL in the same frame must not add another "loaded".
            Renderer.Frame(View).LoadUrl("http://other/frame.html");

            Assert.Equal(new[] { "loaded" }, page.Heard);
        }

        [Fact]
        public void NavigateBuildsLocalAndWebUrls()
        {
            Open();
            browser.Navigate(new BrowserUri { Scheme = BrowserUriScheme.local, AbsolutePath = @"C:\lessons\", RelativePath = @"one\a.html", Symbol = "?", Query = "p=1" });
            Assert.Equal("file:///C:/lessons/one/a.html?p=1", Renderer.Frame(View).Url);

            browser.Navigate(new BrowserUri { Scheme = BrowserUriScheme.http, AbsolutePath = "http://host/lessons/", RelativePath = "a.html", Symbol = "#", Query = "top" });
            Assert.Equal("http://host/lessons/a.html#top", Renderer.Frame(View).Url);

            browser.Navigate(new BrowserUri { Scheme = BrowserUriScheme.http, AbsolutePath = "http://host/", RelativePath = "b.html", Symbol = "#" });
            Assert.Equal("http://host/b.html", Renderer.Frame(View).Url);
        }

        [Fact]
        public void FunctionMessageCallsThePageAndSendsTheResultBack()
        {
            Open();
            PostFunctionMessage("Greet", "onGreet", "Ann");

            Assert.Equal("Greet Ann jsmg_7", page.Heard.Last());
            // The reply keeps the id, puts the request's callback into action, sets callback to
            // null and wraps the result in arguments; quotes are backslash-escaped because the
            // JSON sits inside a single-quoted string.
            Assert.Equal(" ucbook.onFunctionMessage ('{\\\"id\\\":\\\"jsmg_7\\\",\\\"callback\\\":null,\\\"action\\\":\\\"onGreet\\\",\\\"arguments\\\":[\\\"Hello, Ann\\\"]}');", Scripts.Last());
        }

        [Fact]
        public void FunctionMessageWithoutMethodActionOrResultSendsNothing()
        {
            Open();
            int scripts = Scripts.Count;

            // An unknown method, an empty action, a null result and a null callback each run at
            // most the method and send no reply script.
            PostFunctionMessage("Missing", "onMissing");
            PostFunctionMessage("", "onEmpty");
            PostFunctionMessage("Nothing", "onNothing");
            PostFunctionMessage("Greet", null, "Bob");

            Assert.Equal(new[] { "loaded", "Nothing jsmg_7", "Greet Bob jsmg_7" }, page.Heard);
            Assert.Equal(scripts, Scripts.Count);
        }

        [Fact]
        public void WebPageMessageReachesTheBrowserAndThePage()
        {
            string heard = null;
            // The handler receives the current page URL and the message text.
            browser.MessageReceivedEvent += (url, text) => heard = url + " " + text;
            Open();

            Renderer.Call(View, "ucbook_postWebPageMessage", CefV8Value.CreateString("hi"));

            Assert.Equal(PageUrl + " hi", heard);
            Assert.Equal("message hi", page.Heard.Last());
        }

        [Fact]
        public void ScriptsReachThePageOnceTheViewHasAHandle()
        {
            browser.InvokeScript("early");
            browser.PostWebPageMessage("early");
            Open();
            // Only scripts added after this count are compared, so whatever the early calls did is
            // not asserted.
            int scripts = Scripts.Count;

            browser.InvokeScript("a'b");
            browser.InvokeResultScript("r");
            browser.PostErrorMessage("bad\r\nline", "tag", "m1");
            browser.PostWebPageMessage("note");

            // The single quote is escaped, CR and LF become \r and \n, and the web page message
            // form has no spaces around the call.
            Assert.Equal(new[]
            {
                " ucbook.onFunctionMessage ('a\\'b');",
                " ucbook.onFunctionMessage ('r');",
                " ucbook.onErrorMessage ('bad\\r\\nline','tag','m1');",
                "ucbook.onWebPageMessage('note');"
            }, Scripts.Skip(scripts));
        }

        [Fact]
        public void DialogPageShowsAndClosesItsOwner()
        {
            var owner = new Page();
            var dialog = new DialogWebPage("dialog", PageUrl) { Owner = owner };
            dialog.Load();
            dialog.UnLoad();

            Assert.Equal(new[] { "show", "close" }, owner.Heard);
        }

        [Fact]
        public void HelpersEscapeEncodeAndNumberMessages()
        {
            // Double quotes, single quotes and backslashes are each prefixed with a backslash.
            Assert.Equal(" ucbook.onWebPageMessage ('say \\\"it\\'s\\\" \\\\ ok');", JsHelper.OnWebPageMessageString("say \"it's\" \\ ok"));
            // Non-ASCII bytes and the space are percent-encoded, while parentheses are
            // backslash-escaped.
            Assert.Equal("%E8%AF%BE%20a\\(1\\).html", JsHelper.LocalUrlEncode("课 a(1).html"));
            Assert.Equal("c:/a/b.html", JsHelper.UrlSplitSymbolsResolve(@"c:\a\b.html"));
            Assert.Contains("native function ucbook_postFunctionMessage();", JsHelper.GetWebkitInjectionString());

            ActionMsg message = JsonHelper.DeserializeMsg(JsonHelper.SerializeMsg("id1", "cb", "act", new object[] { "x" }));
            Assert.Equal(new object[] { "id1", "cb", "act", "x" }, new[] { message.id, message.callback, message.action, message.arguments[0] });

            // Substring(6) strips the six-character "csmsg_" prefix, so the next id must be that
            // number plus one.
            string first = JsonHelper.GenerateMessageId();
            Assert.StartsWith("csmsg_", first);
            Assert.Equal("csmsg_" + (long.Parse(first.Substring(6)) + 1), JsonHelper.GenerateMessageId());
        }
    }
}
