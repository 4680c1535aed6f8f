// Stand-in for Stan's Assets Ultimate Mobile local notifications (UM_NotificationController): keeps
// the scheduled notifications (id, title, message, when) and prints each change. Nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_NotificationController : SA.Common.Pattern.Singleton<UM_NotificationController>
{
	class Notification
	{
		public int id;
		public string title;
		public string message;
		public DateTime fireTime;
	}

	readonly List<Notification> _scheduled = new List<Notification>();
	int _lastId;

	UM_NotificationController()
	{
	}

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		var notification = new Notification
		{
			id = ++_lastId,
			title = title,
			message = message,
			fireTime = DateTime.UtcNow.AddSeconds(seconds),
		};
		_scheduled.Add(notification);

		Debug.Log("UM_NotificationController: notification " + notification.id + " \"" + title + "\" in " + seconds + " s: " + message);
		return notification.id;
	}

	public void CancelAllLocalNotifications()
	{
		Debug.Log("UM_NotificationController: " + _scheduled.Count + " notifications cancelled");
		_scheduled.Clear();
	}

	/// <summary>Test-only: forgets every notification (a fresh device).</summary>
	public static void StandInReset()
	{
		StandInDrop();
	}
}
