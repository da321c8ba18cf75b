// Stand-in server (see StubServer.cs): start it as `ServiceStub.exe <port> [dataFolder]`.
using System;
using System.IO;
using System.Threading;

namespace ServiceStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: ServiceStub.exe <port> [dataFolder]");
                return 2;
            }
            string folder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "ServiceStub");
            using (var server = new StubServer(port, folder))
            {
                server.Start();
                Console.WriteLine("ServiceStub listening on " + server.BaseUrl + " with data in " + server.Folder);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
