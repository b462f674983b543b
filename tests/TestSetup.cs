using System.Runtime.CompilerServices;
using Xunit;

// The game and the engine stand-in keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
	// ConnectionChecker pings this machine, never the fixed hosts the code names.
	[ModuleInitializer]
	internal static void PointPingsHere()
	{
		System.Environment.SetEnvironmentVariable("PING_ADDRESSES", "127.0.0.1");
	}
}
