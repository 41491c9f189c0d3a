/*
 * Connects one CefWebBrowser to CEF in two ways. Each frame's load start and load end are raised
 * as the Navigating and DocumentCompleted events, with the CefWebBrowser as sender. String
 * messages also travel both ways under two fixed names. Outgoing text goes to the renderer process
 * as a process message with a single string. An incoming message with either name goes to the
 * matching delegate, and a message with any other name is left unhandled.
 */
using System;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;

namespace QualaRex.WebBrowser
{
    /// <summary>
    /// The browser side of the ucbook bridge: a frame's loading, and the process messages that
    /// Cef3Process's DefaultCefApp exchanges with pages.
    /// </summary>
    public class WebkitCefClient : CefClient
    {
        /// <summary>
        /// Both names must be the same strings that the renderer side sends and expects; messages
        /// under any other name are not handled here.
        /// </summary>
        private const string NameOfWebPageMessage = @"ucbook_WebPageMessage";
        private const string NameOfFunctionMessage = @"ucbook_FuctionMessage";

        /// <summary>
        /// This browser, not the CefBrowser that CEF passes, is the sender of both events; the
        /// CefBrowser goes into the event arguments instead.
        /// </summary>
        private readonly CefWebBrowser _browser;
        private readonly LoadHandler _loadHandler;

        public WebkitCefClient(CefWebBrowser browser)
        {
            _browser = browser;
            _loadHandler = new LoadHandler(this);
        }

        public event EventHandler<WebkitNavigatedEventArgs> Navigating;

        public event EventHandler<WebkitNavigatedEventArgs> DocumentCompleted;

        /// <summary>
        /// These are plain delegate fields, so assigning one replaces any earlier handler, and null
        /// means the message is dropped.
        /// </summary>
        public Action<string> FunctionMessageReceived;

        public Action<string> WebPageMessageReceived;

        /// <summary>
        /// The renderer runs the script in the page.
        /// </summary>
        public void PostFunctionMessage(CefBrowser browser, string script)
        {
            PostMessage(browser, NameOfFunctionMessage, script);
        }

        /// <summary>
        /// The renderer hands the text to the page's ucbook.onWebPageMessage.
        /// </summary>
        public void PostWebPageMessage(CefBrowser browser, string messagebody)
        {
            PostMessage(browser, NameOfWebPageMessage, messagebody);
        }

        /// <summary>
        /// The text always travels as string argument 0, which is where OnProcessMessageReceived
        /// reads it back.
        /// </summary>
        private static void PostMessage(CefBrowser browser, string name, string text)
        {
            var message = CefProcessMessage.Create(name);
            message.Arguments.SetString(0, text);
            browser.SendProcessMessage(CefProcessId.Renderer, message);
        }

        protected override CefLoadHandler GetLoadHandler()
        {
            return _loadHandler;
        }

        /// <summary>
        /// Returns true for both known names even when no delegate is set, so such a message counts
        /// as handled and is dropped; any other name returns false so CEF can pass it on.
        /// </summary>
        protected override bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
        {
            Action<string> received;
            if (message.Name == NameOfFunctionMessage)
                received = FunctionMessageReceived;
            else if (message.Name == NameOfWebPageMessage)
                received = WebPageMessageReceived;
            else
                return false;

            if (received != null)
                received(message.Arguments.GetString(0));
            return true;
        }

        private class LoadHandler : CefLoadHandler
        {
            private readonly WebkitCefClient _client;

            public LoadHandler(WebkitCefClient client)
            {
                _client = client;
            }

            protected override void OnLoadStart(CefBrowser browser, CefFrame frame)
            {
                // The event is copied before the null check so that an unsubscribe between the
                // check and the call cannot cause a call on null. Load start has no status yet, so
                // 0 is passed.
                var handler = _client.Navigating;
                if (handler != null)
                    handler(_client._browser, new WebkitNavigatedEventArgs(browser, frame, 0));
            }

            /// <summary>
            /// CEF calls this once per frame, so DocumentCompleted can fire more than once for a
            /// page that has frames; CEF's status code is passed through unchanged.
            /// </summary>
            protected override void OnLoadEnd(CefBrowser browser, CefFrame frame, int httpStatusCode)
            {
                var handler = _client.DocumentCompleted;
                if (handler != null)
                    handler(_client._browser, new WebkitNavigatedEventArgs(browser, frame, httpStatusCode));
            }
        }
    }
}
