// Stand-in for the Perftest performance-monitoring plug-in (PerftestManager): there is no monitoring
// service, so joining a session and resuming it do nothing.
public static class PerftestManager
{
	public static void J(string appKey, string memberNo, string gameId, string gameVersion)
	{
	}

	public static void C()
	{
	}
}
