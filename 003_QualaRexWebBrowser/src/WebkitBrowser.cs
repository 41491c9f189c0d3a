/*
 * Implements BrowserBase on a CefGlue WinForms control. The constructor wires a WebkitCefClient so
 * that navigating leads to OnPageLoading, document completion leads to OnPageCompleted and
 * per-frame script injection, function messages go to CSharpCallback, and page messages go to
 * OnWebPageMessageReceived. If the CEF browser does not exist yet, a requested URL is kept and
 * loaded on the next Navigating event. Outgoing scripts are sent only once the control has a
 * window handle, and most handlers swallow exceptions.
 */
using System;
using System.Windows.Forms;
using QualaRex.WebBrowser.Interfaces;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;

namespace QualaRex.WebBrowser
{
    /// <summary>
    /// webkit浏览器
    /// </summary>
    public class WebkitBrowser : BrowserBase
    {
        private CefWebBrowser _browser;
        private WebkitCefClient _cefClient;
        #region ===================Public Method===================
        public WebkitBrowser(string name)
            : base(name)
        {
            try
            {
                _browser = new CefWebBrowser();
                // File URLs may reach any origin while web security stays enabled.
                _browser.BrowserSettings = new CefBrowserSettings
                {
                    UniversalAccessFromFileUrls = CefState.Enabled,
                    WebSecurity = CefState.Enabled,
                    DefaultFontSize = 15
                };

                _cefClient = new WebkitCefClient(_browser);
                _cefClient.Navigating += cefClient_Navigating;
                _cefClient.DocumentCompleted += cefClient_DocumentCompleted;
                // Assigned with = rather than +=, so these replace any earlier delegate on the
                // client.
                _cefClient.FunctionMessageReceived = CSharpCallback;
                _cefClient.WebPageMessageReceived = OnWebPageMessageReceived;
                _browser.Client = _cefClient;
                _browser.AllowDrop = false;
                View = _browser;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void _browser_LoadStarted(object sender, LoadStartEventArgs e)
        {
            cefClient_Navigating(null, new WebkitNavigatedEventArgs(_browser.Browser, e.Frame, 0));
        }

        private void cefClient_DocumentCompleted(object sender, WebkitNavigatedEventArgs e)
        {
            try
            {
                Uri u1 = new Uri(GetCurrentUrl());
                Uri u2 = new Uri(e.Frame.Url);
                if (u1 == u2)
                    OnPageCompleted(GetCurrentUrl());

                // Runs for every completed frame, main or child; an empty inject string is
                // ignored.
                InvokeFrameJsFunction(GetFrameInjectString(u2), e.Frame);
            }
            catch (Exception)
            {
            }
        }

        private string pendingNavigation = null;
        void cefClient_Navigating(object sender, WebkitNavigatedEventArgs e)
        {
            try
            {
                // The URL passed is the current one, so the check in OnPageLoading always matches,
                // and CalleePageLoading fires on every Navigating event while a page is set.
                OnPageLoading(GetCurrentUrl());

                // Navigate stores the URL here while the CEF browser is missing. The first
                // Navigating event after the browser exists loads it and clears the field.
                if (pendingNavigation != null && _browser != null && _browser.Browser != null && _browser.Browser.GetMainFrame() != null)
                {
                    _browser.Browser.GetMainFrame().LoadUrl(pendingNavigation);
                    pendingNavigation = null;                
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 此方法给CS端调用
        /// </summary>
        /// <param name="uri"></param>
        public override void Navigate(BrowserUri uri)
        {
            try
            {
                string url="";
                if(uri.Scheme == BrowserUriScheme.local)
                {
                    url=string.Format("file:///{0}{1}",uri.AbsolutePath, uri.RelativePath);
                    url=url.Replace('\\','/');
                }
                else
                {
                    url=string.Format("{0}{1}",uri.AbsolutePath, uri.RelativePath);
                }

                if(!string.IsNullOrEmpty(uri.Query))
                {
                    url+=string.Format("{0}{1}",uri.Symbol,uri.Query);
                }

           
                Navigate(url);
            }
            catch (Exception)
            {
            }
        }

        public override void Navigate(IWebPage page)
        {
            try
            {
                if (page != null)
                {
                    base.Navigate(page);
                    // CurrentPage is set before loading so that the load events compare against
                    // the new page's Url.
                    CurrentPage = page;
                    Navigate(CurrentPage.Url);
                }
            }
            catch (Exception)
            {
            }
        }

        private void Navigate(string url)
        {
            try
            {

                if (_browser == null)
                    return;
                if (_browser.Browser != null)
                {
                    _browser.Browser.StopLoad();
                    _browser.Browser.GetMainFrame().LoadUrl(url);
                }
                else
                {
                    // Only the latest pending URL is kept; a later call overwrites it.
                    pendingNavigation = url;
                }
            }
            catch (Exception)
            {
            }
        }

        public override void End(IWebPage page)
        {
            if (page != null)
            {
                // Cleared before loading about:blank so that the blank page's events do not reach
                // the ended page.
                CurrentPage = null;
                Navigate(JsHelper.BlankString);
                base.End(page);
            }
        }

        protected override void InvokeJsFunction(string script)
        {
            if (View != null && View.IsHandleCreated)
            {
                // An empty script throws only once a handle exists; without a handle the call is
                // dropped silently.
                if (string.IsNullOrEmpty(script))
                    throw new Exception("Csharp传递给Js参数为空");

                base.InvokeJsFunction(script);
                _cefClient.PostFunctionMessage(_browser.Browser, script);
            }
        }
        
        protected void InvokeFrameJsFunction(string script,CefFrame frame)
        {
            if (string.IsNullOrEmpty(script))
                return;
            if (View != null && View.IsHandleCreated)
            {
                frame.ExecuteJavaScript(script, frame.Url, 0);
            }
        }

        public override void PostWebPageMessage(string messagebody)
        {
            // Sends the raw body through the client instead of the base class's
            // ucbook.onWebPageMessage wrapper.
            if (View != null && View.IsHandleCreated)
                _cefClient.PostWebPageMessage(_browser.Browser, messagebody);
        }

        protected override void Dispose(bool disposing)
        {
            // The IsDisposed check avoids a second dispose when BrowserDispatch has already
            // disposed View.
            if (_browser != null && !_browser.IsDisposed)
            {
                _browser.Dispose();
            }

            _cefClient = null;
            _browser = null;
            base.Dispose(disposing);
        }


        #endregion
    }
}
