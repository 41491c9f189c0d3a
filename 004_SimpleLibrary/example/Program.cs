/*
 * Loads SimpleLibrary.dll into a separate application domain and calls its plug-in object. It then
 * subscribes a Printer to the plug-in's event stream at the URL in args[0]. With a count in
 * args[1] it waits until that many events are printed; without one it waits for Enter. It then
 * stops the stream and unloads the domain.
 */
using System;
using System.IO;
using System.Threading;
using SimpleInterface;

namespace PluginHost
{
    /// <summary>
    /// A host of the SimpleLibrary plug-in. Usage: PluginHost.exe url [count]
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string plugin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimpleLibrary.dll");
            AppDomain domain = AppDomain.CreateDomain("plug-in");

            var plug = (IObjcet)domain.CreateInstanceFromAndUnwrap(plugin, "SimpleLibrary.PlugPut");
            plug.Put();
            Console.WriteLine(plug.Put("host"));

            var source = (IEventSource)domain.CreateInstanceFromAndUnwrap(plugin, "SimpleLibrary.EventSourceHelper");
            // With no count given, int.MaxValue is used, so Done is in practice never set and
            // Enter ends the wait; a count that is not a number makes int.Parse throw.
            var printer = new Printer(args.Length > 1 ? int.Parse(args[1]) : int.MaxValue);
            // Printer derives from MarshalByRefObject, so the plug-in's domain holds a proxy, and
            // each Print call runs in this domain.
            source.EventReceived += printer.Print;
            source.Start(args[0]);
            if (args.Length > 1)
                printer.Done.WaitOne();
            else
                Console.ReadLine();
            source.Stop();
            AppDomain.Unload(domain);
        }

        /// <summary>
        /// Lives in the host's domain; the plug-in's domain calls it through a proxy.
        /// </summary>
        public sealed class Printer : MarshalByRefObject
        {
            private int remaining;

            public Printer(int count)
            {
                remaining = count;
            }

            public readonly ManualResetEvent Done = new ManualResetEvent(false);

            public void Print(string data)
            {
                // Interlocked.Decrement counts each event exactly once even when events arrive on
                // several threads. For example, with count 2 the first two events give 1 and 0,
                // the second one sets Done, and later events give negative values and are not
                // printed.
                int left = Interlocked.Decrement(ref remaining);
                if (left < 0)
                    return;
                Console.WriteLine("event: " + data);
                if (left == 0)
                    Done.Set();
            }
        }
    }
}
