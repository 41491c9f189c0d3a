/*
 * Hands out browsers by mode and by a chosen engine type, and passes on the engine's init, start
 * and cookie calls.
 */
using System;

namespace QualaRex.WebBrowser.Interfaces
{
    public interface IBrowserManager : IDisposable
    {
        bool IsDisposed { get; set; }

        BrowserFactory BrowserFactory { get; }

        IBrowser GetBrowser(BrowserMode mode);

        void SetBrowserType(BrowserType type);

        int KernelInit(string[] args);

        void KernelStart(string account);

        void BrowserInit();

        void SetCookie();
    }
}
