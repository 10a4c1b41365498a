// Stand-in for the device's local notifications (printed and kept in a list).
using System.Collections.Generic;
using UnityEngine;

public class LocalNotifications
{
	public class Notification
	{
		public string titleKey;
		public string dataKey;
		public int secondFromNow;
	}

	public List<Notification> scheduled = new List<Notification>();

	public void DoCancelAll()
	{
		Debug.Log("Notifications: cancel all");
		scheduled.Clear();
	}

	public void DoCreateWithTime(string titleKey, string dataKey, int secondFromNow)
	{
		Debug.Log("Notification scheduled: " + titleKey + " " + dataKey + " in " + secondFromNow + "s");
		scheduled.Add(new Notification { titleKey = titleKey, dataKey = dataKey, secondFromNow = secondFromNow });
	}
}
