/*
 * Connects page JavaScript to the CEF browser process from inside each render process. The app
 * hands CEF one shared RenderProcessHandlerImpl, which registers a script extension when WebKit
 * starts; its native functions land in ExtensionHandler, which turns them into process messages or
 * a frame navigation. getProperty is the only tracked round trip: the JS callback is stored under
 * a numeric id, and the browser process's reply under the same message name is matched back by
 * that id. Page and function messages from the browser process are instead evaluated as script in
 * the main frame.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Xilium.CefGlue;
using System.Text;

namespace Cef3Process
{
    /// <summary>
    /// Passed to both CefRuntime.ExecuteProcess and Initialize, so one class serves the browser
    /// process and its child processes.
    /// </summary>
    internal class DefaultCefApp : CefApp
    {
        /// <summary>
        /// Each name is used both when sending to the browser process and when dispatching incoming
        /// messages, so the browser side must use the identical string.
        /// </summary>
        private const string NameOfWebPageMessage = @"ucbook_WebPageMessage";
        private const string NameOfFunctionMessage = @"ucbook_FuctionMessage";

        protected override void OnBeforeCommandLineProcessing(string processType, CefCommandLine commandLine)
        {
        }

        /// <summary>
        /// Every call returns the one static handler, so callbacks stored through ExtensionHandler
        /// and replies read in OnProcessMessageReceived share a single pendingCallbacks map.
        /// </summary>
        protected override CefRenderProcessHandler GetRenderProcessHandler()
        {
            Console.WriteLine("DemoCefApp:GetRenderProcessHandler");
            return rph;
        }

        static DefaultCefApp.RenderProcessHandlerImpl rph = new RenderProcessHandlerImpl();

        static string logfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"cefrenderer.log");

        internal static void WriteLog(string msg)
        {
        }

        internal class JSCallBack
        {
            /// <summary>
            /// Shared by all instances, so ids count up from 0 in creation order: the first
            /// callback gets 0, the second 1.
            /// </summary>
            static int nextId;
            public int Id;
            /// <summary>
            /// Context the callback was created in; the reply runs the function inside it so it
            /// sees that page's globals.
            /// </summary>
            public CefV8Context context;
            public CefV8Value function;

            public JSCallBack()
            {
                Id = nextId++;
            }
        }

        internal class RenderProcessHandlerImpl : CefRenderProcessHandler
        {
            public CefBrowser Browser;

            /// <summary>
            /// Holds getProperty callbacks from sending the request until its reply arrives; Add
            /// throws on a repeated id, which the increasing counter does not produce.
            /// </summary>
            Dictionary<int, JSCallBack> pendingCallbacks = new Dictionary<int, JSCallBack>();  // message_id -> callback

            public void PushCallback(JSCallBack cb)
            {
                pendingCallbacks.Add(cb.Id, cb);
            }

            /// <summary>
            /// Runs once per render process when WebKit starts, which is when CEF accepts extension
            /// registration.
            /// </summary>
            protected override void OnWebKitInitialized()
            {
                // Defines ucbook in every page; each native function declaration routes its call
                // to ExtensionHandler.Execute under that name. The invoke helpers build JSON {id,
                // action, callback, arguments} with ids jsmg_1, jsmg_2 and onward and send it
                // through postFunctionMessage. onFunctionMessage reverses this: it parses the
                // JSON, appends the id to the arguments, evaluates action to a function and calls
                // it, posting any truthy result back with action set to the incoming callback
                // name. In invokeCsResultFunction a caller named load yields callback load_result,
                // unless the action is written as name:callback.
                var code = @"
var ucbook;
    if(!ucbook)ucbook= {};

    ucbook.SetType=function(product,branch)
    {
        this.ProductType=product;
        this.BranchType=branch;
    }

    ucbook.InvokeBranchMethod=function(method)
    {
        var retname='';
        if(method)
        {
            var fn=method;

            if(this.BranchType!='common')
            {
                var re = /function\s*(\w*)/i;    
                var matches = re.exec(fn);   
                retname= matches[1]+'_'+this.BranchType;
                var tmp=window[retname];       
                if(tmp)fn=tmp;  
            }
            
             var args = Array.prototype.slice.call(arguments);
             args.shift();

             return this.doCallback(fn,args);
        } 

        alert('method not exist: '+retname);      
    }

ucbook.getProperty = function(name, callback) {
    native function ucbook_getProperty();
    return ucbook_getProperty(name, callback);
}

ucbook.loadLocal = function(url) {
    native function ucbook_loadLocal();
    return ucbook_loadLocal(url);
}

ucbook.postWebPageMessage = function(msg) {
    native function ucbook_postWebPageMessage();
    return ucbook_postWebPageMessage(msg);
}

ucbook.onWebPageMessage = function(msg) {}


    ucbook.postFunctionMessage = function(msg) {
      native function ucbook_postFunctionMessage();
      ucbook_postFunctionMessage(msg);
    }    

      ucbook.onFunctionMessage = function(message) {
        try 
        {
            var msg = JSON.parse(message);     
            msg.arguments.push(msg.id);

            var fn=window[msg.action];
            var params=msg.arguments;

            fn=eval(msg.action);          
            var result=ucbook.doCallback(fn,params);
            
            if(result)
            {
                var args=[];
                args.push(result);
                this.postSharp(msg.id,msg.callback,args);
            }
         } 
        catch (e) 
        {
             console.log(e + ':' + message);
        }
    }

    ucbook.doCallback=function (fn,args)    
    {    
        return fn.apply(this, args);  
    }

    ucbook.invokeCsFunction=function ()
    {
        var args = Array.prototype.slice.call(arguments);
        var name=args.shift();
        var msgId=this.GenerateMessageId();
        this.postSharp(msgId,name,args);
        return msgId;
    }

    ucbook.postSharp=function(msgid,name,args,retname)
    {
        if(!retname)retname=null;
        var message=JSON.stringify({ id:msgid,action:name,callback:retname, arguments: args})
        //this.log(message);
        this.postFunctionMessage(message);
    }

    ucbook.invokeCsResultFunction=function ()
    {
        var retname=null;
        var name=null;

        if (ucbook.invokeCsResultFunction.caller) {
            var tmp= ucbook.invokeCsResultFunction.caller;
            var re = /function\s*(\w*)/i;    
            var matches = re.exec(tmp);   
            retname= matches[1]+'_result';
        } 
        var args = Array.prototype.slice.call(arguments);
        var arg0=args.shift();

        if (!retname)
        {
            retname=arg0;    
        }        
        if(retname!=arg0)
        {              
            name=arg0;    
        }   
        if (!name)
        {
            name=args.shift();        
        }

        var index=name.indexOf(':');
        if(index>-1)
        {
            retname=name.substring(index+1);
            name=name.substring(0,index);
        }
        
        var msgId=this.GenerateMessageId();
        ucbook.postFunctionMessage(JSON.stringify({ id:msgId,action:name,callback:retname, arguments: args}));
        return msgId;
    }

    ucbook.GenerateMessageId=function()
    {
        if(this.messageId)
            this.messageId=this.messageId+1;
        else
            this.messageId=1;
        return 'jsmg_'+this.messageId;
    }

    ucbook.onErrorMessage=function(err,tag,msgid){
    }

    ucbook.log=function(message)
    {
         console.log(message);    
    }
";
                // The handler keeps this instance so GetProperty registers callbacks in the same
                // map this class reads replies from.
                var ret = CefRuntime.RegisterExtension("ucbook", code, new ExtensionHandler(this));
                WriteLog("RenderProcessHandlerImpl:OnWebKitInitialized:RegisterExtension:" + ret.ToString());
            }

            protected override void OnBrowserDestroyed(CefBrowser browser) { }

            protected override void OnBrowserCreated(CefBrowser browser)
            {
                Browser = browser;
            }

            protected override bool OnProcessMessageReceived(CefBrowser browser, CefProcessId sourceProcess, CefProcessMessage message)
            {
                // Reply to a getProperty request: argument 0 is the id GetProperty sent and
                // argument 2 the value, passed to the callback as its only argument.
                if (message.Name == "ucbook_getProperty")
                {
                    var callbackId = message.Arguments.GetInt(0);
                    var cb = pendingCallbacks[callbackId];
                    var val = message.Arguments.GetString(2);

                    if (cb != null)
                    {
                        var values = new CefV8Value[1];
                        values[0] = CefV8Value.CreateString(val);

                        // The stored context is entered explicitly because this message handler
                        // runs outside any entered V8 context; the entry is removed only after the
                        // call.
                        cb.function.ExecuteFunctionWithContext(cb.context, null, values);
                        pendingCallbacks.Remove(callbackId);
                    }

                    return true;
                }
                else if (message.Name == NameOfWebPageMessage)
                {
                    // The text is placed inside a single-quoted JS literal, so it is escaped
                    // first; a raw quote or line break would end the literal or the statement.
                    string msg = message.Arguments.GetString(0);
                    msg = EscapeStringForJS(msg);
                    CefV8Exception exception;
                    CefV8Value retVal;

                    // TryEval reports script errors through exception; they are logged and the
                    // message still counts as handled.
                    browser.GetMainFrame().V8Context.TryEval("ucbook.onWebPageMessage('" + msg + "');", out retVal, out exception);
                    if (exception != null)
                    {
                        DefaultCefApp.WriteLog("RenderProcessHandlerImpl: OnProcessMessageReceived: eval ucbook_onWebPageMessage failed:" + exception.ToString());
                    }
                    return true;
                }
                else if (message.Name == NameOfFunctionMessage)
                {
                    string msg = message.Arguments.GetString(0);
                    CefV8Exception exception;
                    CefV8Value retVal;

                    // The body is evaluated as sent, so the sender must supply complete,
                    // already-escaped script rather than plain data.
                    browser.GetMainFrame().V8Context.TryEval(msg, out retVal, out exception);
                    if (exception != null)
                    {
                        DefaultCefApp.WriteLog("RenderProcessHandlerImpl: OnProcessMessageReceived: eval function message failed:" + exception.ToString());
                    }

                    return true;
                }

                // Messages with any other name are reported as not handled.
                return false;
            }

            /// <summary>
            /// Prepares str for a quoted JS literal: line feed and carriage return become
            /// two-character escapes, and backslash, double quote and single quote get a backslash
            /// before them. Example: it's becomes it\'s, and a line break becomes backslash
            /// followed by n.
            /// </summary>
            string EscapeStringForJS(string str)
            {
                var sb = new StringBuilder();
                foreach (var ch in str)
                {
                    if (ch == '\n')
                    {
                        sb.Append("\\n");
                        continue;
                    }
                    if (ch == '\r')
                    {
                        sb.Append("\\r");
                        continue;
                    }
                    if ("\\\"'".IndexOf(ch) >= 0)
                    {
                        sb.Append('\\');
                    }
                    sb.Append(ch);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Receives every call to a native function declared in the extension script, keyed by the
        /// declared name.
        /// </summary>
        internal class ExtensionHandler : CefV8Handler
        {
            RenderProcessHandlerImpl processHandler;

            public ExtensionHandler(RenderProcessHandlerImpl renderProcessHandler)
            {
                this.processHandler = renderProcessHandler;
            }

            /// <summary>
            /// Always returns true, so errors reach the script through exception, which CEF throws
            /// in the calling JS; unknown names become a Not implemented error.
            /// </summary>
            protected override bool Execute(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception)
            {
                switch (name)
                {
                    case "ucbook_getProperty":
                        return GetProperty(name, obj, arguments, out returnValue, out exception);

                    case "ucbook_loadLocal":
                        return LoadLocal(name, obj, arguments, out returnValue, out exception);

                    case "ucbook_postWebPageMessage":
                        return PostWebPageMessage(name, obj, arguments, out returnValue, out exception);

                    case "ucbook_postFunctionMessage":
                        return PostFunctionMessage(name, obj, arguments, out returnValue, out exception);

                    default:
                        returnValue = null;
                        exception = "Not implemented: " + name;
                        return true;
                }
            }

            /// <summary>
            /// Forwards the first argument, which must be a string, to the browser process; extra
            /// arguments are ignored and the JS call returns nothing.
            /// </summary>
            bool PostFunctionMessage(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception)
            {
                returnValue = null;
                exception = null;
                if (arguments.Length >= 1 && arguments[0].IsString)
                {
                    var msg = CefProcessMessage.Create(DefaultCefApp.NameOfFunctionMessage);
                    msg.Arguments.SetString(0, arguments[0].GetStringValue());
                    CefV8Context.GetCurrentContext().GetBrowser().SendProcessMessage(CefProcessId.Browser, msg);
                }
                else
                {
                    exception = "Invalid arguments";
                }
                return true;
            }

            /// <summary>
            /// Same forwarding as PostFunctionMessage but under the web-page name, whose incoming
            /// messages are handed to ucbook.onWebPageMessage.
            /// </summary>
            bool PostWebPageMessage(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception)
            {
                returnValue = null;
                exception = null;
                if (arguments.Length >= 1 && arguments[0].IsString)
                {
                    var msg = CefProcessMessage.Create(DefaultCefApp.NameOfWebPageMessage);
                    msg.Arguments.SetString(0, arguments[0].GetStringValue());
                    CefV8Context.GetCurrentContext().GetBrowser().SendProcessMessage(CefProcessId.Browser, msg);
                }
                else
                {
                    exception = "Invalid arguments";
                    DefaultCefApp.WriteLog("ExtensionHandler: GetProperty: Invalid arguments");
                }
                return true;
            }

            /// <summary>
            /// Argument 0 must be the property name and argument 1 a function. The callback is
            /// stored before sending so the later reply finds it by id; the request carries the id
            /// at index 0 and the name at index 1, while the reply's value is read from index 2.
            /// </summary>
            bool GetProperty(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception)
            {
                returnValue = null;
                exception = null;
                if (arguments.Length >= 2 && arguments[0].IsString && arguments[1].IsFunction)
                {
                    var cb = new DefaultCefApp.JSCallBack { function = arguments[1], context = CefV8Context.GetCurrentContext() };
                    processHandler.PushCallback(cb);
                    var msg = CefProcessMessage.Create(name);
                    msg.Arguments.SetInt(0, cb.Id);
                    msg.Arguments.SetString(1, arguments[0].GetStringValue());
                    cb.context.GetBrowser().SendProcessMessage(CefProcessId.Browser, msg);
                }
                else
                {
                    exception = "Invalid arguments";
                    DefaultCefApp.WriteLog("ExtensionHandler: GetProperty: Invalid arguments");
                }
                return true;
            }

            /// <summary>
            /// Navigates the calling browser's main frame to a path one level above the application
            /// directory. Example: base C:\app\bin\ and page.html give C:\app\bin\../page.html,
            /// which Uri normalises to a file URI for C:\app\page.html.
            /// </summary>
            bool LoadLocal(string name, CefV8Value obj, CefV8Value[] arguments, out CefV8Value returnValue, out string exception)
            {
                returnValue = null;
                exception = null;
                if (arguments.Length >= 1 && arguments[0].IsString)
                {
                    string path = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"../" + arguments[0].GetStringValue())).ToString();
                    CefV8Context.GetCurrentContext().GetBrowser().GetMainFrame().LoadUrl(path);
                }
                else
                {
                    exception = "Invalid arguments";
                    DefaultCefApp.WriteLog("ExtensionHandler: GetProperty: Invalid arguments");
                }
                return true;
            }
        }
    }
}
