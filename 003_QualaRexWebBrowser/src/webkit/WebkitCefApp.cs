using Xilium.CefGlue;

namespace QualaRex.WebBrowser.webkit
{
    /// <summary>
    /// The browser process's app; the renderer's is Cef3Process's DefaultCefApp.
    /// </summary>
    public class WebkitCefApp : CefApp
    {
    }
}
