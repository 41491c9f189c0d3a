namespace QualaRex.WebBrowser.Interfaces
{
    public enum BrowserType
    {
        geckofx,
        webkit
    }

    public enum BrowserMode
    {
        embed
    }

    public enum BrowserUriScheme
    {
        local,
        http
    }

    /// <summary>
    /// An address in parts: a local one is a file path.
    /// </summary>
    public class BrowserUri
    {
        public BrowserUriScheme Scheme { get; set; }

        public string AbsolutePath { get; set; }

        public string RelativePath { get; set; }

        public string Symbol { get; set; }

        public string Query { get; set; }
    }
}
