// Part of a stand-in for the search server: an in-memory replacement of an Elasticsearch-0.20-kind server, for the client's tests and example.
using System;
using System.Threading;

namespace SearchServer
{
    /// <summary>Command-line entry: <c>SearchServer.exe [port]</c>, port 9200 by default.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 9200;
            var server = new Server(port);
            server.Start();
            Console.WriteLine(server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
