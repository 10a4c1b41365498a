using System;

/// <summary>
/// A local notification scheduled at game start, secondFromNow seconds later.
/// </summary>
[Serializable]
public class CustomLocalNotification
{
	public string titleKey;
	public string dataKey;
	public int secondFromNow;
}
