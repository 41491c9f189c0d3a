/*
 * Owns one factory, one kernel and one dispatch, all built in the constructor for the chosen type;
 * the default is geckofx, which yields a null kernel. Kernel calls are skipped, or return -1, when
 * the kernel is null. No browser exists until BrowserInit or SetBrowserType runs, so GetBrowser
 * before that throws from the dispatch lookup. Dispose disposes the kernel and then the dispatch
 * together with its browsers.
 */
using System;
using QualaRex.WebBrowser.Interfaces;


namespace QualaRex.WebBrowser
{
    /// <summary>
    /// 浏览器管理器
    /// </summary>
    public class BrowserManager : IBrowserManager
    {
        #region IDisposable 成员

        public bool IsDisposed { get; set; }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Set on both paths, including the finalizer, where the owned objects are left alone.
            IsDisposed = true;
            if (disposing)
            {
                if (_browserKernel != null)
                _browserKernel.Dispose();
                if (_dispatch != null)
                _dispatch.Dispose();
            }

            if (disposing)
                GC.SuppressFinalize(this);
        }

        ~BrowserManager()
        {
            Dispose(false);
        }
        #endregion

        #region  
        private BrowserFactory _factory;
        private IBrowserKernel _browserKernel;
        private BrowserDispatch _dispatch;

        public BrowserManager(BrowserType type=BrowserType.geckofx)
        {
            SetBrowserFactory(type);
            SetBrowserKernel();
            SetBrowserDispatch();
        }

        public IBrowser GetBrowser(BrowserMode mode)
        {
            if (_factory != null)
                return _dispatch.GetBrowser(mode);
            else
                return null;
        }

        public void SetBrowserType(BrowserType type)
        {
            // The factory object is shared with the dispatch, so changing its type in place makes
            // later browsers and keys use the new type, and a new kernel replaces the field.
            // BrowserInit then adds the embed browser for that type beside any earlier one.
            if (_factory != null && _factory.BrowserType != type)
            {
                _factory.BrowserType = type;
                SetBrowserKernel();
            }
            BrowserInit();
        }

        public int KernelInit(string[] args)
        {
            if (_browserKernel != null)
                return _browserKernel.Init(args);
            else
                return -1;
        }

        public void KernelStart(string account)
        {
            if(_browserKernel!=null)
                _browserKernel.Start(account);
        }

        public void BrowserInit()
        {
            if(_dispatch!=null)
                _dispatch.Init();
        }

        public BrowserFactory BrowserFactory
        {
            get { return _factory; }
        }

        public void SetCookie()
        {
            if (_browserKernel != null)
                _browserKernel.SetCookie();
     }


        #region private
        private void SetBrowserFactory(BrowserType type)
        {
            _factory = new BrowserFactory(type);
        }

        private void SetBrowserKernel()
        {
            _browserKernel = _factory.CreateKernel();
        }

        private void SetBrowserDispatch()
        {
            _dispatch = new BrowserDispatch(_factory);
        }
        #endregion
        #endregion


    }
}
