using System.Net;
using System.Net.Sockets;

namespace Garvibex.Tests
{
    // The stand-in game server on a free loopback port. Each test class starts its own, so their
    // players, friends and ranks stay apart.
    internal static class TestServer
    {
        internal static string Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new GameServer.Server().Start(port);
            return "http://127.0.0.1:" + port + "/";
        }
    }
}
