using System;

/// <summary>
/// Bridge to the device's local notifications (a notice shown at a set time, by id). This
/// build runs with no device notification service, so nothing is shown.
/// </summary>
public static class LocalNotiUtil
{
	public static void scheduleLocalNotification(int id, string title, string message, DateTime time)
	{
	}

	public static void cancelLocalNotification(int id)
	{
	}
}
