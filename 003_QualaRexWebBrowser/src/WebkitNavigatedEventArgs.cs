/*
 * Carries the CefBrowser, the frame and the HTTP status code of a load event; WebkitCefClient
 * passes 0 as the status when loading starts.
 */
using System;
using Xilium.CefGlue;

namespace QualaRex.WebBrowser
{
    public class WebkitNavigatedEventArgs : EventArgs
    {
        public WebkitNavigatedEventArgs(CefBrowser browser, CefFrame frame, int httpStatusCode)
        {
            Browser = browser;
            Frame = frame;
            HttpStatusCode = httpStatusCode;
        }

        public CefBrowser Browser { get; private set; }

        public CefFrame Frame { get; private set; }

        public int HttpStatusCode { get; private set; }
    }
}
