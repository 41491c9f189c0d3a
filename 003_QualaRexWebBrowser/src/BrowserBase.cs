/*
 * Base browser that bridges C# and page JavaScript. Outgoing calls are wrapped by JsHelper into
 * ucbook.* script strings and handed to InvokeJsFunction, which subclasses override to run them.
 * Incoming JSON messages reach CSharpCallback, which calls a public method of CurrentPage named by
 * the message's action and sends any result back as script. Load and message events are forwarded
 * to CurrentPage only while one is set. The navigation members here are empty virtuals for
 * subclasses to fill.
 */
using System;
using System.Collections;
using System.Reflection;
using FastReflectionLib;
using QualaRex.WebBrowser.Interfaces;

namespace QualaRex.WebBrowser
{
    public class BrowserBase : IBrowser
    {
        public BrowserBase(string name)
        {
            Name = name;
        }

        #region 成员
        public string Name { get; private set; }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only references are cleared here and the view control is not disposed, so
                // whoever owns the browser must dispose View first, as BrowserDispatch does.
                CurrentPage = null;
                View = null;
                Name = null;
            }

            if (disposing)
                GC.SuppressFinalize(this);
        }

        ~BrowserBase()
        {
            Dispose(false);
        }

        public IWebPage CurrentPage { get; protected set; }
        #endregion

        #region 界面
        public System.Windows.Forms.Control View { get; protected set; }

        public virtual void Init()
        {
        }

        public virtual void Navigate(IWebPage page)
        {
        }

        public virtual void End(IWebPage page)
        {
        }

        public virtual void InvokeScript(string script)
        {
            // The script must already be a JSON message; it is escaped and wrapped in a
            // ucbook.onFunctionMessage call for the page.
            InvokeJsFunction(JsHelper.JsInvokeString(script));
        }

        public virtual void InvokeResultScript(string script)
        {
            InvokeJsFunction(JsHelper.JsInvokeString(script));
        }

        public virtual void PostWebPageMessage(string messagebody)
        {
            InvokeJsFunction(JsHelper.OnWebPageMessageString(messagebody));
        }

        public virtual void PostErrorMessage(string messageError, string tag, string msgId)
        {
            InvokeJsFunction(JsHelper.OnErrorMessageString(messageError, tag, msgId));
        }

        public virtual void Navigate(BrowserUri url)
        {
        }

        public virtual void Reload()
        {
            Navigate(CurrentPage);
        }
        

        public virtual void EnableDefaultFullscreen()
        {
        }

        protected virtual void InvokeJsFunction(string script)
        {
        }
        #endregion

        #region C#回调服务

        protected virtual void CSharpCallback(string csharp)
        {
            if (string.IsNullOrEmpty(csharp)) return;
            if(CurrentPage==null)return;

            var entity = JsonHelper.DeserializeMsg(csharp);

            if (string.IsNullOrEmpty(entity.action)) return;

            // The method is looked up by exact public name on the page's runtime type, and an
            // action with no match is ignored. The message id is appended as the last argument, so
            // targets take the JS arguments followed by the id:
            // {"id":"jsmg_3","action":"Save","arguments":["a"]} calls Save("a", "jsmg_3").
            MethodInfo csMethodFunc = CurrentPage.GetType().GetMethod(entity.action);
            if (csMethodFunc == null) return;

            var argumentList = new ArrayList(entity.arguments);
            argumentList.Add(entity.id);

            var obj = FastReflectionCaches.MethodInvokerCache.Get(csMethodFunc).Invoke(CurrentPage, argumentList.ToArray());

            // A reply is sent only when the script named a callback and the method returned
            // non-null. The callback name goes into the action field, so the page's
            // onFunctionMessage calls that JS function with the result and the id.
            if (!string.IsNullOrEmpty(entity.callback)&&obj!=null)
            {
                InvokeScript(JsonHelper.SerializeMsg(entity.id, null, entity.callback, new object[] { obj }));
            }
        }
        #endregion

        #region 页面事件        
        protected virtual void OnWebPageMessageReceived(string messagebody)
        {
            if (MessageReceivedEvent != null)
                MessageReceivedEvent(GetCurrentUrl(), messagebody);

            if(CurrentPage!=null)
                CurrentPage.CalleeMessageReceived(messagebody);
        }

        protected virtual void OnPageLoading(string url)
        {
            // Loading and completed notices fire only when the reported URL equals the current
            // page's Url as text.
            if (CurrentPage != null && GetCurrentUrl() == url)
                CurrentPage.CalleePageLoading();
        }

        protected virtual void OnPageCompleted(string url)
        {
            if (CurrentPage != null && GetCurrentUrl() == url)
                CurrentPage.CalleePageLoaded();
        }

        public event Action<string, string> MessageReceivedEvent;

        protected virtual string GetCurrentUrl()
        {
            string url = "about:blank";
            if (CurrentPage != null)
                url = CurrentPage.Url;
            return url;
        }

        protected virtual string GetFrameInjectString(Uri uri)
        {
            string url = "";
            if (CurrentPage != null)
                url = CurrentPage.GetInjectFrameJs(uri);
            return url;
        }
        #endregion
    }
}
