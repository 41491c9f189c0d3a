namespace SimpleInterface
{
    public delegate void EventReceivedHandler(string data);

    /// <summary>
    /// A server-sent-events stream that raises EventReceived with the data of each message.
    /// </summary>
    public interface IEventSource
    {
        event EventReceivedHandler EventReceived;

        void Start(string url);

        void Stop();
    }
}
