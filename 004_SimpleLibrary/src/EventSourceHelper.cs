/*
 * Bridges a server-sent-event stream to the IEventSource event. Start opens an EventSource4Net
 * connection tied to a new cancellation token, each received message's data is re-raised through
 * EventReceived, and Stop cancels and detaches the handler.
 */
using System;
using System.Threading;
using EventSource4Net;
using SimpleInterface;

namespace SimpleLibrary
{
    [Serializable]
    public class EventSourceHelper : MarshalByRefObject, IEventSource
    {
        private CancellationTokenSource _cts;
        private EventSource4Net.EventSource _eventSource;
        private Uri _uri;

        public EventSourceHelper()
        {
            Console.WriteLine(string.Format("当前应用程序域ID:{0}", AppDomain.CurrentDomain.Id));
        }

        public event EventReceivedHandler EventReceived;

        public void Start(string url)
        {
            _cts = new CancellationTokenSource();

            _uri = new Uri(url);

            _eventSource = new EventSource4Net.EventSource(_uri, 500);

            _eventSource.EventReceived += EventSourceEventReceived;

            _eventSource.Start(_cts.Token);
        }

        public void Stop()
        {
            // Stop needs a prior Start, because _cts and _eventSource are only set there.
            _cts.Cancel(true);

            _eventSource.EventReceived -= EventSourceEventReceived;

            _cts.Dispose();

            _eventSource = null;
        }

        private void EventSourceEventReceived(object sender, ServerSentEventReceivedEventArgs e)
        {
            // Only the message's Data text is passed on, and the null-conditional call skips
            // raising when nothing has subscribed.
            EventReceived?.Invoke(e.Message.Data);
        }
    }
}
