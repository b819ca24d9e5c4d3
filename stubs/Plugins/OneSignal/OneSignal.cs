// Stand-in for the OneSignal Unity SDK (OneSignal): there is no push service, so tags and the subscription switch go nowhere.
public static class OneSignal
{
	public static void SendTag(string key, string value)
	{
	}

	public static void SetSubscription(bool enable)
	{
	}
}
