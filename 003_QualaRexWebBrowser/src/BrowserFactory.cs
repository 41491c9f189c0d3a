/*
 * Chooses kernel and browser implementations from the BrowserType field, which is read on every
 * call and can be changed after construction. Webkit yields WebkitKernel and WebkitBrowser,
 * geckofx yields null for both, and any other value throws NotImplementedException.
 */
using System;
using QualaRex.WebBrowser.Interfaces;

namespace QualaRex.WebBrowser
{
    public class BrowserFactory
    {
        public BrowserType BrowserType;

        public BrowserFactory(BrowserType type)
        {
            BrowserType = type;
        }

        public IBrowserKernel CreateKernel()
        {
            IBrowserKernel ret=null;
            if (BrowserType == BrowserType.geckofx)
                ret = CreateGeckofxKernel();
            else if (BrowserType == BrowserType.webkit)
                ret = CreateWebkitKernel();
            else
                throw new NotImplementedException("no implemented BrowserKerner");
            return ret;
        }

        public IBrowser CreateBrowser(string name)
        {
            IBrowser ret=null;
            if (BrowserType == BrowserType.geckofx)
                ret = CreateGeckofxBrowser(name);
            else if (BrowserType == BrowserType.webkit)
                ret = CreateWebkitBrowserl(name);
            else
                throw new NotImplementedException("no implemented Browser");
            return ret;
        }

        /// <summary>
        /// Returns null, so callers of CreateKernel and CreateBrowser for geckofx must tolerate a
        /// null result; BrowserManager and BrowserDispatch both check for it.
        /// </summary>
        public IBrowserKernel CreateGeckofxKernel()
        {
            return null;
        }

        public IBrowserKernel CreateWebkitKernel()
        {
            return new WebkitKernel();
        }

        public IBrowser CreateGeckofxBrowser(string name)
        {
            return null;
        }

        public IBrowser CreateWebkitBrowserl(string name)
        {
            return new WebkitBrowser(name);
        }
    }
}
