/*
 * Keeps one browser per mode and browser type, keyed by name and created through the factory on
 * demand. On Dispose it disposes each browser's view and then the browser itself. Init creates
 * only the embed browser.
 */
using System;
using System.Collections.Generic;
using QualaRex.WebBrowser.Interfaces;

namespace QualaRex.WebBrowser
{
    internal class BrowserDispatch : IDisposable
    {

        public BrowserDispatch(BrowserFactory factory)
        {
            _factory = factory;
            _browsersDict = new Dictionary<string, IBrowser>();
        }

        public void Init()
        {
            AddBrowser(GetBrowserModeName(BrowserMode.embed));
        }

        private void AddBrowser(string modeName)
        {
            if (!_browsersDict.ContainsKey(modeName))
                _browsersDict.Add(modeName, _factory.CreateBrowser(modeName));
        }

        private string GetBrowserModeName(BrowserMode mode)
        {
            // The key is the mode name, an underscore and the factory's current type, e.g. embed
            // with webkit gives "embed_webkit"; changing the type later produces new keys.
            return Enum.GetName(typeof(BrowserMode), mode) + "_" + Enum.GetName(typeof(BrowserType), _factory.BrowserType);
        }

        public IBrowser GetBrowser(BrowserMode mode)
        {
            // Throws KeyNotFoundException if Init has not added this mode for the current type.
            return _browsersDict[GetBrowserModeName(mode)];
        }

        public void Dispose()
        {
            if (_browsersDict != null)
            {
                foreach (var browser in _browsersDict)
                {
                    if (browser.Value != null)
                    {
                        var view = browser.Value.View;
                        if (view != null)
                            view.Dispose();
                        browser.Value.Dispose();
                    }
                }
                _browsersDict.Clear();

            }
            _factory = null;
            _browsersDict = null;
        }

        private BrowserFactory _factory;
        private Dictionary<string, IBrowser> _browsersDict;
    }


}
