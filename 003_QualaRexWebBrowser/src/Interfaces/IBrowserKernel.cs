using System;

namespace QualaRex.WebBrowser.Interfaces
{
    /// <summary>
    /// The browser engine that a program starts once, before its browsers.
    /// </summary>
    public interface IBrowserKernel : IDisposable
    {
        int Init(string[] args);

        void Start(string account);

        void SetCookie();
    }
}
