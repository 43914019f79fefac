using System;
using GraphStandIn;
using Xunit;

// The tests share one Graph stand-in whose data some of them change, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiroVel.Tests
{
    /// <summary>
    /// Starts the Graph stand-in once for the run, on a free port, and points the library at it
    /// through FACEBOOK_GRAPH_URL.
    /// </summary>
    internal static class StandIn
    {
        private static readonly GraphServer server = start();

        public static readonly string Token = "token-ann";

        public static string Url
        {
            get { return server.Url; }
        }

        public static void Start()
        {
            GC.KeepAlive(server);
        }

        private static GraphServer start()
        {
            var graph = new GraphServer(GraphServer.DefaultSeedPath);
            graph.Start(0);
            Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", graph.Url);
            return graph;
        }
    }
}
