/*
 * Stand-in for the Facebook Graph API: serves GraphServer on 127.0.0.1 at the port given on the
 * command line until the process is stopped.
 */
using System;
using System.Threading;

namespace GraphStandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (var server = new GraphServer(GraphServer.DefaultSeedPath))
            {
                server.Start(int.Parse(args[0]));
                Console.WriteLine("Graph stand-in listening on " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
