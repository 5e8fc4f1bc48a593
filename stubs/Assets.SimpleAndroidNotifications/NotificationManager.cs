// Stand-in for the device's local notifications plug-in: keeps and prints each scheduled notification.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications {
	public enum NotificationIcon { Star, Bell, Clock, Event, Heart, Message }

	public class ScheduledNotification {
		public TimeSpan delay;
		public string title;
		public string message;
	}

	public static class NotificationManager {
		public static readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();

		/// <summary>
		/// Only records and logs the call. The plug-in instead schedules a device notification
		/// styled by color and icon.
		/// </summary>
		public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color color, NotificationIcon icon) {
			scheduled.Add(new ScheduledNotification { delay = delay, title = title, message = message });
			Debug.Log("Notification in " + delay + ": " + title + " - " + message);
		}

		public static void CancelAll() {
			scheduled.Clear();
			Debug.Log("Notifications cancelled");
		}
	}
}
