using Xilium.CefGlue;

namespace QualaRex.WebBrowser.webkit
{
    /// <summary>
    /// Runs on CEF's IO thread: the global cookie manager keeps the cookies of web pages and of
    /// local pages, which load as file URLs.
    /// </summary>
    public class SetCookieTask : CefTask
    {
        protected override void Execute()
        {
            CefCookieManager.GetGlobal().SetSupportedSchemes(new[] { "http", "https", "file" });
        }
    }
}
