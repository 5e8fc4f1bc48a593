/*
 * Schedules and cancels local notifications through the SimpleAndroidNotifications
 * NotificationManager. Initialize sets the colour and icon that every later Schedule call
 * attaches, and Clear cancels all pending notifications.
 */
using UnityEngine;
using System;

using Assets.SimpleAndroidNotifications;


public static class eNotifications {
	
	
	private static bool debug = false;
	
	private static DateTime startDate;
	
	private static Color titleColor = new Color(1f, 0.3f, 0.15f);
	
	private static NotificationIcon titleIcon = NotificationIcon.Star;

	
	
	public static void Clear() {
		if(debug) Debug.Log("Called eNotifications.Clear");
		NotificationManager.CancelAll();
	}
	
	public static void Initialize(Color color, string icon = "Star") {
		titleColor = color;
		
		// Maps the icon name to a NotificationIcon; unmatched names, including ones in the wrong
		// case, fall back to Star.
		switch(icon) {
			case "Star":
				titleIcon = NotificationIcon.Star;		
			break;
			
			case "Bell":
				titleIcon = NotificationIcon.Bell;		
			break;
			
			case "Clock":
				titleIcon = NotificationIcon.Clock;		
			break;
			
			case "Event":
				titleIcon = NotificationIcon.Event;		
			break;
			
			case "Heart":
				titleIcon = NotificationIcon.Heart;		
			break;
			
			case "Message":
				titleIcon = NotificationIcon.Message;		
			break;
			
			default:
				titleIcon = NotificationIcon.Star;		
			break;
		}
	}
	
	

	public static void Schedule(int seconds, string title = "Whoo-hoo!", string message = "Your free treasure chest is ready to open!") {
		if(debug) Debug.Log("Called eNotifications.Schedule");

		// The delay counts from this call, e.g. 3600 shows the notification an hour later.
		NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(seconds), title, message, titleColor, titleIcon);
		if(debug) Debug.Log("Notification in " + seconds + " seconds");
	}
	
}
