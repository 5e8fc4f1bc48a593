/*
 * Tracks the wait for a free chest. The start of the current wait is kept in PlayerPrefs as a
 * whole-second stamp, and the time left is six hours minus the time since that stamp, clamped at
 * zero. Initialize must run first to load the stamp, or to start a wait now when none is stored.
 */
using UnityEngine;
using System;
using System.Globalization;

public static class eBonusTimer {

	private static DateTime startTime;
	private static int secondsForBonus = 6*60*60;

	/// <summary>
	/// Updated only by MinutesToGo. It rounds down while the text rounds up, so 90 s gives 1 but
	/// "0:02".
	/// </summary>
	public static int minuteDiff;

	private static bool debug = false;

	public static void Initialize() {
		if(debug) secondsForBonus = 120;

		string startString = PlayerPrefs.GetString("timeOfLastFreeChest", string.Empty);
		if(startString == string.Empty) {
			Reset();
		}else {
			startTime = DateTime.ParseExact(startString, "yyyyMMddHHmmss", null);
		}
		if(debug) Debug.Log("EBONUSTIMER start: " + startTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
	}

	public static void ClearAll() {
		PlayerPrefs.SetString("timeOfLastFreeChest", string.Empty);
		Initialize();
	}

	//_________________ GLOBALS ____________________

	public static string MinutesToGo() {
		int seconds = SecondsToGo();
		minuteDiff = seconds / 60;
		return ConvertTime(seconds);
	}

	public static void Reset() {
		SaveStart(DateTime.Now);
	}

	public static void Ready() {
		// Backdating the start by the full wait leaves nothing to go.
		SaveStart(DateTime.Now.AddSeconds(-secondsForBonus));
	}

	public static void AddNotification(string title, string message) {
		int seconds = SecondsToGo();
		if(debug) Debug.Log("EBONUSTIMER notification in " + seconds + " seconds");

		if(seconds > 0) eNotifications.Schedule(seconds, title, message);
	}

	private static int SecondsToGo() {
		int seconds = secondsForBonus - (int)DateTime.Now.Subtract(startTime).TotalSeconds;
		if(seconds < 0) seconds = 0;
		return seconds;
	}

	private static void SaveStart(DateTime newStart) {
		// whole seconds, as stored
		startTime = new DateTime(newStart.Ticks - newStart.Ticks % TimeSpan.TicksPerSecond);
		PlayerPrefs.SetString("timeOfLastFreeChest", startTime.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
	}

	// hours and minutes, rounded up so that "0:00" only shows once the chest is ready
	private static string ConvertTime(int seconds) {
		if(seconds <= 0) {
			return "0:00";
		}
		// For example, 3601 s gives 61 minutes, shown as "1:01".
		int minutes = (seconds + 59) / 60;
		int hours = minutes / 60;
		minutes = minutes - (hours * 60);
		return string.Format("{0}:{1:00}", hours, minutes);
	}

}
