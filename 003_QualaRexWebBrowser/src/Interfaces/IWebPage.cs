using System;

namespace QualaRex.WebBrowser.Interfaces
{
    /// <summary>
    /// A page shown in a browser, told when it loads and when it receives a message.
    /// </summary>
    public interface IWebPage
    {
        string Url { get; }

        void CalleeMessageReceived(string messagebody);

        void CalleePageLoading();

        void CalleePageLoaded();

        string GetInjectFrameJs(Uri uri);
    }

    /// <summary>
    /// What shows and closes a page's window; the caller implements it.
    /// </summary>
    public interface IWebPageOwner
    {
        void ShowPage();

        void ClosePage();
    }
}
