using System;
using Client;

/// <summary>
/// Daily reset of the day dungeon. Entries per hero refill at local midnight to the daily
/// maximum of 3 (the count the day dungeon window shows and sets after a paid refill);
/// _SpanTime is the time left until the next reset.
/// </summary>
public class DayDungeonManager
{
	public const int DayDungeonStaminaMax = 3;

	public static readonly DayDungeonManager instance = new DayDungeonManager();

	private GHTime resetTime = new GHTime();

	public TimeSpan _SpanTime
	{
		get { return resetTime.GetComputeTimeSpan(); }
	}

	/// <summary>
	/// True once when midnight has passed since the last check; every hero's entries are then
	/// refilled.
	/// </summary>
	public bool ResetTimeCheckAndStaminaCharging()
	{
		if (!resetTime.ResetTimeCheck())
			return false;

		foreach (ClassAttribute hunter in GHGlobal.instance.classAttributes)
		{
			hunter.DayDungeonStaminaCount = DayDungeonStaminaMax;
		}
		return true;
	}
}
