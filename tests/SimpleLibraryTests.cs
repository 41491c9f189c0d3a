/*
 * Exercises SimpleLibrary from outside. A PlugPut is created in a separate AppDomain and used only
 * through the IObjcet interface. An EventSourceHelper reads server-sent events from an
 * HttpListener on a loopback port, and the test checks that nothing arrives after Stop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SimpleInterface;
using SimpleLibrary;
using Xunit;

namespace Tests
{
    public class SimpleLibraryTests
    {
        [Fact]
        public void PlugPutWorksThroughItsInterfaceFromAnotherDomain()
        {
            AppDomain domain = AppDomain.CreateDomain("plug-in", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The arguments are: no ignoring of case, default binding flags, no binder, the
                // constructor argument "named plug", and no culture or activation attributes.
                var plug = (IObjcet)domain.CreateInstanceAndUnwrap("SimpleLibrary", "SimpleLibrary.PlugPut", false, 0, null, new object[] { "named plug" }, null, null);

                Assert.Equal("named plug", plug.PlugName);
                Assert.Contains("PlugPut result info", plug.Put("value"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void EventSourceDeliversEachMessageUntilStopped()
        {
            // Binding a TcpListener to port 0 lets the system pick a free port, which is released
            // again for the HttpListener to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Each connection gets two messages, then a third once the test lets it go.
            var later = new ManualResetEvent(false);
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // GetContext blocks until the next request and throws once the server is
                        // closed, which ends this thread through the catch.
                        HttpListenerResponse response = server.GetContext().Response;
                        response.ContentType = "text/event-stream";
                        response.SendChunked = true;
                        // A blank line ends each event, and an event's data lines are joined with
                        // \n, which gives "first" and "second a\nsecond b".
                        Send(response, "data: first\n\ndata: second a\ndata: second b\n\n");
                        later.WaitOne();
                        Send(response, "data: late\n\n");
                    }
                }
                catch (Exception)
                {
                    // The listener is closed.
                }
            }) { IsBackground = true }.Start();

            var received = new List<string>();
            var source = new EventSourceHelper();
            source.EventReceived += data => { lock (received) received.Add(data); };
            source.Start("http://127.0.0.1:" + port + "/");
            var watch = Stopwatch.StartNew();
            while (received.Count < 2 && watch.ElapsedMilliseconds < 10000)
                Thread.Sleep(20);
            source.Stop();
            // The late message is released only after Stop, and the pause gives it time to arrive,
            // so any delivery after Stop would show up in received.
            later.Set();
            Thread.Sleep(1500);
            server.Close();

            Assert.Equal(new[] { "first", "second a\nsecond b" }, received);
        }

        private static void Send(HttpListenerResponse response, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            try
            {
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.OutputStream.Flush();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }
    }
}
