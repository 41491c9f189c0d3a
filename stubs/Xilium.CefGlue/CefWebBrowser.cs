// Stand-in for Xilium.CefGlue.WindowsForms's browser control (see CefRuntime.cs): it creates
// its browser when its handle is, and paints the URL of its frame instead of a page.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Xilium.CefGlue.WindowsForms
{
    public class CefWebBrowser : Control
    {
        public string StartUrl { get; set; }

        public CefBrowserSettings BrowserSettings { get; set; }

        public CefClient Client { get; set; }

        public CefBrowser Browser { get; private set; }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (Browser != null)
            {
                return;
            }
            // Here the browser exists as soon as the handle does; CefGlue creates it
            // asynchronously and sets Browser only after CEF reports it created.
            Browser = new CefBrowser(Client, this);
            CefRuntime.InitializeWebKit();
            var handler = CefRuntime.RenderProcessHandler;
            if (handler != null)
            {
                handler.OnBrowserCreated(Browser);
            }
            Browser.GetMainFrame().LoadUrl(string.IsNullOrEmpty(StartUrl) ? "about:blank" : StartUrl);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Browser != null)
            {
                TextRenderer.DrawText(e.Graphics, Browser.GetMainFrame().Url, Font, new Point(8, 8), ForeColor);
            }
        }
    }

    public sealed class LoadStartEventArgs : EventArgs
    {
        public LoadStartEventArgs(CefFrame frame)
        {
            Frame = frame;
        }

        public CefFrame Frame { get; private set; }
    }
}
