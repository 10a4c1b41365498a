using System;

/// <summary>
/// Local date and time for the review reminder; the target is saved as DateTime.ToString() and
/// read back with DateTime.Parse, both in the current culture.
/// </summary>
public static class TimeManager
{
	public static DateTime GetTargetDateTime(int secondsFromNow)
	{
		return DateTime.Now.AddSeconds(secondsFromNow);
	}

	/// <summary>
	/// Seconds until target, negative once it has passed.
	/// </summary>
	public static double GetRemainingTime(DateTime target)
	{
		return (target - DateTime.Now).TotalSeconds;
	}
}
