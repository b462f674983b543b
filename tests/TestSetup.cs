using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Xunit;

// The game and the engine stand-in keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
	// A free port of this machine that the analytics requests go to.
	public static int AnalyticsPort;

	// ConnectionChecker pings this machine and Analytics posts to it, never to the fixed hosts
	// the code names.
	[ModuleInitializer]
	internal static void PointNetworkHere()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		AnalyticsPort = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		System.Environment.SetEnvironmentVariable("PING_ADDRESSES", "127.0.0.1");
		System.Environment.SetEnvironmentVariable("ANALYTICS_COLLECT_URL", "http://127.0.0.1:" + AnalyticsPort + "/collect");
	}
}
