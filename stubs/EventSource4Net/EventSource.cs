// Replacement for EventSource4Net, a server-sent-events client that no registry serves: the
// members that SimpleLibrary calls, reading a real event stream over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace EventSource4Net
{
    /// <summary>
    /// The event holds only Data in this stub; EventSource4Net's ServerSentEvent also carries the
    /// event's id, type and retry.
    /// </summary>
    public class ServerSentEvent
    {
        public string Data { get; set; }
    }

    public class ServerSentEventReceivedEventArgs : EventArgs
    {
        public ServerSentEventReceivedEventArgs(ServerSentEvent message)
        {
            Message = message;
        }

        public ServerSentEvent Message { get; private set; }
    }

    public class EventSource
    {
        private readonly Uri url;
        private readonly int timeout;

        public EventSource(Uri url, int timeout)
        {
            this.url = url;
            this.timeout = timeout;
        }

        public event EventHandler<ServerSentEventReceivedEventArgs> EventReceived;

        /// <summary>
        /// Reads the stream in the background; when the connection ends, waits timeout
        /// milliseconds and connects again, until the token is cancelled.
        /// </summary>
        public void Start(CancellationToken stopToken)
        {
            Task.Factory.StartNew(() =>
            {
                while (!stopToken.IsCancellationRequested)
                {
                    try
                    {
                        Receive(stopToken);
                    }
                    catch (Exception)
                    {
                        // The connection ended; connect again.
                    }
                    if (!stopToken.IsCancellationRequested)
                    {
                        Thread.Sleep(timeout);
                    }
                }
            }, TaskCreationOptions.LongRunning);
        }

        private void Receive(CancellationToken stopToken)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Accept = "text/event-stream";
            request.ReadWriteTimeout = Timeout.Infinite;
            using (stopToken.Register(request.Abort))
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                var data = new List<string>();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                    {
                        // A blank line ends a message.
                        var received = EventReceived;
                        if (data.Count > 0 && received != null && !stopToken.IsCancellationRequested)
                        {
                            received(this, new ServerSentEventReceivedEventArgs(new ServerSentEvent { Data = string.Join("\n", data) }));
                        }
                        data.Clear();
                    }
                    else if (line.StartsWith("data:"))
                    {
                        string value = line.Substring(5);
                        data.Add(value.StartsWith(" ") ? value.Substring(1) : value);
                    }
                }
            }
        }
    }
}
