using System;
using QualaRex.WebBrowser.Interfaces;

namespace QualaRex.WebBrowser
{
    /// <summary>
    /// A page for a browser; a caller's page overrides what it handles. Its public methods are
    /// what the page's script can call.
    /// </summary>
    public class WebPage : IWebPage
    {
        public WebPage(string name, string url)
        {
            Name = name;
            Url = url;
        }

        public string Name { get; private set; }

        public string Url { get; protected set; }

        public IWebPageOwner Owner { get; set; }

        public virtual void Load()
        {
        }

        public virtual void UnLoad()
        {
        }

        public virtual void CalleeMessageReceived(string messagebody)
        {
        }

        public virtual void CalleePageLoading()
        {
        }

        public virtual void CalleePageLoaded()
        {
        }

        public virtual string GetInjectFrameJs(Uri uri)
        {
            return string.Empty;
        }
    }
}
