using System;

namespace QualaRex.WebBrowser.Interfaces
{
    /// <summary>
    /// A browser that shows web pages, and passes messages between a page and C#.
    /// </summary>
    public interface IBrowser : IDisposable
    {
        string Name { get; }

        IWebPage CurrentPage { get; }

        System.Windows.Forms.Control View { get; }

        void Init();

        void Navigate(IWebPage page);

        void Navigate(BrowserUri url);

        void End(IWebPage page);

        void Reload();

        void InvokeScript(string script);

        void InvokeResultScript(string script);

        void PostWebPageMessage(string messagebody);

        void PostErrorMessage(string messageError, string tag, string msgId);

        void EnableDefaultFullscreen();

        event Action<string, string> MessageReceivedEvent;
    }
}
