/*
 * Holds the JavaScript bridge injected into pages and helpers that build script strings for calls
 * from C#. InjectionString is a template whose {0}, {1} and {2} markers are filled per engine: the
 * Webkit variant posts messages through a native function and the Geckofx variant dispatches DOM
 * MessageEvents. Each filled result is built on first use and cached in a static field. Call
 * strings put their argument inside single-quoted JS literals, so it is escaped first. The Uri
 * region does byte-level UTF-8 percent-encoding for local file URLs.
 */
using System;
using System.Text;

namespace QualaRex.WebBrowser
{
    public static class JsHelper
    {
        #region 注入代码
        public const string BlankString = "about:blank";

        /// <summary>
        /// Replaces each console method with a function that joins its arguments with spaces and
        /// dispatches a MessageEvent named after the level, e.g. console.warn('a', 1) dispatches a
        /// 'warn' event with data 'a 1'.
        /// </summary>
        public const string GeckofxSetupLoggerScript = @"
(function setupLogger() {
    //level = 'info','debug','log', 'warn', 'error'
    function postLog(level) {
    var msg = Array.prototype.slice.call(arguments, 1).join(' ');
    var event = new MessageEvent(level,  { 'view' : window, 'bubbles' : true, 'cancelable' : false, 'data' : msg}); 
    document.dispatchEvent (event);
    }
    console.info = postLog.bind(console, 'info');
    console.debug = postLog.bind(console, 'debug');
    console.log = postLog.bind(console, 'log'
    );
    console.warn = postLog.bind(console, 'warn');
    console.error = postLog.bind(console, 'error');
    console._redirected = true; //indicate console is redirected, and you should use it instead of dump()
    //ucbook.postLog = postLog; //optional
})();";

        /// <summary>
        /// Markers are filled with string.Replace rather than string.Format, because the JS braces
        /// would break Format. Messages are JSON {id, action, callback, arguments}.
        /// invokeCsFunction(name, ...) posts with a fresh id 'jsmg_N' and returns it.
        /// onFunctionMessage appends the id to the arguments, evaluates action to find the
        /// function, calls it, and posts a truthy result back with the callback as action.
        /// invokeCsResultFunction takes the callback name from 'name:callback' or from the caller's
        /// name plus '_result': inside foo, ('Load:onLoaded','x') posts action 'Load', callback
        /// 'onLoaded'.
        /// </summary>
        private const string InjectionString = @"
var ucbook;
    if(!ucbook)ucbook= {
    };

    ucbook.SetType=function(product,branch)
    {
        this.ProductType=product;
        this.BranchType=branch;
    };

    ucbook.InvokeBranchMethod=function(method)
    {
        var retname='';
        if(method)
        {
            var fn=method;

            if(this.BranchType!='common4x')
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
    };
    
    ucbook.postFunctionMessage = function(msg) {
      {0}
    } ;   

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
    };

    ucbook.doCallback=function (fn,args)    
    {    
        return fn.apply(this, args);  
    };

    ucbook.invokeCsFunction=function ()
    {
        var args = Array.prototype.slice.call(arguments);
        var name=args.shift();
        var msgId=this.GenerateMessageId();
        this.postSharp(msgId,name,args);
        return msgId;
    };

    ucbook.postSharp=function(msgid,name,args,retname)
    {
        if(!retname)retname=null;
        var message=JSON.stringify({ id:msgid,action:name,callback:retname, arguments: args})
        //this.log(message);
        this.postFunctionMessage(message);
    };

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
    };
    
    ucbook.onErrorMessage=function(err,tag,msgid){
    };

    ucbook.log=function(message)
    {
        {1}     
    }

    {2}
";
        private static string _gfInjection;
        /// <summary>
        /// Geckofx fill: postFunctionMessage dispatches a 'callFunction' MessageEvent with the JSON
        /// as data and log uses dump. The extra block adds postWebPageMessage, which dispatches
        /// 'callMe' events, and an empty onWebPageMessage for pages to replace.
        /// </summary>
        public static string GetGeckofxInjection()
        {
            if (_gfInjection == null)
            {
                _gfInjection = InjectionString.Replace("{0}",
                 @"  var event = new MessageEvent('callFunction',  { 'view' : window, 'bubbles' : true, 'cancelable' : false, 'data' : msg}); 
        document.dispatchEvent (event);
    ").Replace("{1}", @" dump(message); ").Replace("{2}",
 @"
    window.ucbook.postWebPageMessage = function(msg) {
        var event = new MessageEvent('callMe',  { 'view' : window, 'bubbles' : true, 'cancelable' : false, 'data' : msg}); 
        document.dispatchEvent (event);
    };

    window.ucbook.onWebPageMessage = function(msg) {};");
            }
            return _gfInjection;
        }

        private static string _wkInjection;
        /// <summary>
        /// Webkit fill: postFunctionMessage declares and calls the V8 native function
        /// ucbook_postFunctionMessage and log uses console.log. The extra block is empty, so this
        /// variant defines no postWebPageMessage or onWebPageMessage.
        /// </summary>
        public static string GetWebkitInjectionString()
        {
            if (_wkInjection == null)
            {
                _wkInjection = InjectionString
                    .Replace("{0}",
                  @"  native function ucbook_postFunctionMessage();
    ucbook_postFunctionMessage(msg);
")
                    .Replace("{1}", @" console.log(message); ").Replace("{2}", @"");
            }
            return _wkInjection;
        }
        #endregion
        #region string操作

        /// <summary>
        /// e.g. {"a":"it's"} becomes ucbook.onFunctionMessage ('{\"a\":\"it\'s\"}'); with every
        /// quote escaped.
        /// </summary>
        public static string JsInvokeString(string script)
        {
            return string.Format(" ucbook.onFunctionMessage ('{0}');",
                EscapeStringForJS(script));
        }

        public static string OnWebPageMessageString(string script)
        {
            return string.Format(" ucbook.onWebPageMessage ('{0}');",
                EscapeStringForJS(script));
        }

        public static string OnErrorMessageString(string script,string tag,string msgId)
        {
            // Only the message text is escaped; tag and msgId are inserted as given, so they must
            // not contain quotes, backslashes or line breaks.
            return string.Format(" ucbook.onErrorMessage ('{0}','{1}','{2}');",
                EscapeStringForJS(script),tag,msgId);
        }

        public static string ReturnValueString(object value)
        {
            // value.ToString() throws NullReferenceException when value is null.
            return string.Format(" ucbook.returnValue ('{0}');",
                EscapeStringForJS(value.ToString()));
        }

        /// <summary>
        /// Turns LF and CR into the two-character escapes \n and \r, puts a backslash before any
        /// backslash, double quote or single quote, and copies every other character. Null input
        /// throws from the foreach. For example, a'b followed by a newline becomes a\'b\n.
        /// </summary>
        private static string EscapeStringForJS(string str)
        {
            var ret = new StringBuilder();
            foreach (var ch in str)
            {
                if (ch == '\n' || ch == '\r')
                {
                    ret.Append(ch == '\n' ? "\\n" : "\\r");
                    continue;
                }
                if ("\\\"\'".IndexOf(ch) >= 0)
                    ret.Append('\\');
                ret.Append(ch);
            }
            return ret.ToString();
        }
        #endregion

        #region Uri

        //更换路径斜杠
        public static string UrlSplitSymbolsResolve(string url)
        {
            // e.g. C:\app\index.html becomes C:/app/index.html.
            return url.Replace('\\', '/');
        }
        /// <summary>
        /// local file url 编码
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string LocalUrlEncode(string value)
        {
            // UrlEncode keeps spaces and parentheses, because IsUrlSafeChar accepts them. This
            // step then backslash-escapes the parentheses and turns spaces into %20, so "my
            // (1).txt" becomes my%20\(1\).txt. Slashes and colons are percent-encoded too, e.g. /
            // becomes %2F.
            return UrlEncode(value).Replace("(", @"\(").Replace(")", @"\)").Replace(" ", "%20");
        }

        /// <summary>
        /// 将 URL 使用 UTF-8 编码
        /// </summary>
        /// <param name="value">字符串</param>
        /// <returns>编码后的字符串</returns>
        public static string UrlEncode(string value)
        {
            if (value == null)
            {
                return null;
            }
            // A non-ASCII character becomes several UTF-8 bytes, each encoded on its own, e.g. é
            // gives %C3%A9. The output is all ASCII, so it converts back to a string without loss,
            // and an empty string comes back empty.
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            return Encoding.UTF8.GetString(UrlEncode(bytes, 0, bytes.Length, false));
        }
        #region ulr_encode
        /// <summary>
        /// With the flag false, as UrlEncode(string) passes it, the input array itself may come
        /// back when nothing needed encoding; true would force a copy.
        /// </summary>
        private static byte[] UrlEncode(byte[] bytes, int offset, int count, bool alwaysCreateNewReturnValue)
        {
            byte[] buffer = UrlEncode(bytes, offset, count);
            if (alwaysCreateNewReturnValue && ((buffer != null) && (buffer == bytes)))
            {
                return (byte[])buffer.Clone();
            }
            return buffer;
        }
        /// <summary>
        /// The first pass counts the bytes to encode so the buffer can be sized exactly: count plus
        /// two per unsafe byte, since each of those becomes three bytes. For example, a/b has one
        /// unsafe byte, so the buffer holds 5 bytes: a%2Fb.
        /// </summary>
        private static byte[] UrlEncode(byte[] bytes, int offset, int count)
        {
            if (!ValidateUrlEncodingParameters(bytes, offset, count))
            {
                return null;
            }
            int spaceCount = 0;
            int unsafeCount = 0;
            for (int i = 0; i < count; i++)
            {
                // Casting a byte to char maps 0x80–0xFF to U+0080–U+00FF, none of which are safe,
                // so every byte of a multi-byte character is encoded.
                char ch = (char)bytes[offset + i];
                if (ch == ' ')
                {
                    spaceCount++;
                }
                else if (!IsUrlSafeChar(ch))
                {
                    unsafeCount++;
                }
            }
            if ((spaceCount == 0) && (unsafeCount == 0))
            {
                return bytes;
            }
            byte[] buffer = new byte[count + (unsafeCount * 2)];
            int position = 0;
            for (int j = 0; j < count; j++)
            {
                byte b = bytes[offset + j];
                char ch = (char)b;
                if (IsUrlSafeChar(ch))
                {
                    buffer[position++] = b;
                }
                else if (ch == ' ')
                {
                    buffer[position++] = 0x2b;
                }
                else
                {
                    // A percent sign, then two uppercase hex digits with the high nibble first:
                    // 0x2F gives %2F.
                    buffer[position++] = 0x25;
                    buffer[position++] = (byte)IntToHex((b >> 4) & 15);
                    buffer[position++] = (byte)IntToHex(b & 15);
                }
            }
            return buffer;
        }
        private static bool ValidateUrlEncodingParameters(byte[] bytes, int offset, int count)
        {
            // A null array with zero count yields null instead of an exception; a null array with
            // a nonzero count throws.
            if ((bytes == null) && (count == 0))
            {
                return false;
            }
            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }
            if ((offset < 0) || (offset > bytes.Length))
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if ((count < 0) || ((offset + count) > bytes.Length))
            {
                throw new ArgumentOutOfRangeException("count");
            }
            return true;
        }
        /// <summary>
        /// Maps 0–9 to '0'–'9' and 10–15 to 'A'–'F', e.g. 12 gives 'C'. Callers mask to four bits,
        /// so n stays in 0–15.
        /// </summary>
        private static char IntToHex(int n)
        {
            if (n <= 9)
            {
                return (char)(n + 0x30);
            }
            return (char)((n - 10) + 0x41);
        }
        /// <summary>
        /// Safe means ASCII letters, digits, ( ) * - . _ ! and space; every other byte is
        /// percent-encoded.
        /// </summary>
        private static bool IsUrlSafeChar(char ch)
        {
            if ((((ch < 'a') || (ch > 'z')) && ((ch < 'A') || (ch > 'Z'))) && ((ch < '0') || (ch > '9')))
            {
                switch (ch)
                {
                    case '(':
                    case ')':
                    case '*':
                    case '-':
                    case '.':
                    case '_':
                    case '!':
                    case ' ':
                        return true;
                }
                return false;
            }
            return true;
        }
        #endregion
        #endregion
    }
}
