/*
 * Converts the JSON envelope ActionMsg shared with the injected script, issues C#-side message
 * ids, and builds plain {action, arguments} objects with Json.NET.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace QualaRex.WebBrowser
{
    public static class JsonHelper
    {
        //json
        public static string SerializeMsg(string msgId, string callback, string action, object[] args)
        {
            // The parameter order puts callback before action; BrowserBase passes the callback
            // name as action when it replies.
            ActionMsg entity = new ActionMsg();
            entity.id = msgId;
            entity.callback = callback;
            entity.action = action;
            entity.arguments = args;
            return JsonConvert.SerializeObject(entity);
        }


        public static ActionMsg DeserializeMsg(string script)
        {
            // The handler only prints the error and does not mark it handled, so Json.NET still
            // throws on malformed input after logging it.
            var setttings = new JsonSerializerSettings
            {
                Error = ErrorHandler
            };

            return JsonConvert.DeserializeObject<ActionMsg>(script, setttings);
        }

        private static void ErrorHandler(object currentObject, Newtonsoft.Json.Serialization.ErrorEventArgs arg)
        {
            if (arg.ErrorContext != null && arg.ErrorContext.Error != null)
                Console.WriteLine(arg.ErrorContext.Error);
        }


        private static long _msgId = 1;
        private static object _objLocked = new object();
        public static string GenerateMessageId()
        {
            // The lock keeps ids distinct across threads; the first id is csmsg_1, then csmsg_2.
            lock (_objLocked)
            {
                return "csmsg_" + _msgId++;
            }
        }

        public static string makeEditMsg<T>(string action,T args)
        {
            Dictionary<string, object> entity = new Dictionary<string, object>();
            entity.Add("action", action);
            entity.Add("arguments", args);
            return JsonConvert.SerializeObject(entity);
        }
    }

    /// <summary>
    /// Property names are lowercase so they match the keys used by the page script exactly.
    /// </summary>
    public class ActionMsg
    {
        public string id { get; set; }
        public string callback { get; set; }
        public string action { get; set; }
        public object[] arguments { get; set; }
    }
}
