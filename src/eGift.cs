/*
 * Tracks two timed rewards and keeps their state in PlayerPrefs. The hourly bonus can be claimed
 * once a stored claim timestamp is secondsForHourly old. The daily bonus has a streak counter that
 * goes up when it is redeemed on consecutive calendar days and falls back to startDay after a gap.
 * Initialize must run first so the stored timestamps are loaded into hourStartTime and
 * dayStartDate. SecondsUntilHourBonusReady refreshes hourTimer, which RedeemBonus("hour") then
 * reads, and DayCheck refreshes day and dayReady. AddNotification hands a next-morning reminder to
 * eNotifications.Schedule.
 */
using UnityEngine;
using System.Text;
using System;

public static class eGift {
	public static int day = 1;
	
	private static DateTime dayStartDate;
	private static DateTime hourStartTime;
	
	private static int startDay = 1;
	
	/// <summary>
	/// Fractional hours: 8.8 hours past midnight is 08:48.
	/// </summary>
	private static float notifyHour = 8.8f;
	
	public static bool dayReady;
	private static int secondsForHourly = 60*60;
	public static int hourTimer;
	
	private static bool debug = false;
	
	public static void Initialize() {
		if(debug) secondsForHourly = 60;
		HourInit();
		DayInit();
	}
	
	public static void ClearAll() {
		PlayerPrefs.SetString("timeOfLastHourBonus", string.Empty);
		PlayerPrefs.SetString("dayStartDate", string.Empty);
		startDay = 1;

		PlayerPrefs.SetInt("day", startDay);
		Initialize();
	}
	
	//_________________ Hour Bonus ____________________
	
	private static void HourInit() {
		string startString = PlayerPrefs.GetString("timeOfLastHourBonus", string.Empty);
		if(startString == string.Empty) {
			HourRestart();
		}else {
			hourStartTime = DateTime.ParseExact(startString, "yyyyMMddHHmmss", null);		
		}
	}
	
	//_________________ Day Bonus ____________________
	
	private static void DayInit() {
		string startString = PlayerPrefs.GetString("dayStartDate", string.Empty);
		if(startString == string.Empty) {
			// With no stored date the start is set to yesterday, so DayCheck sees a one-day gap
			// and the daily bonus is ready on first run.
			dayStartDate = DateTime.Today.AddDays(-1);
		}else {
			dayStartDate = DateTime.ParseExact(startString, "yyyyMMddHHmmss", null);		
			
		}
		DayCheck();
	}
	
	//_________________ GLOBALS ____________________

	public static int BonusesReady() {
		int bonusCount = 0;
		if(SecondsUntilHourBonusReady() == "00:00") {
			bonusCount = 1;
		}
		return bonusCount + DayCheck();
	}
	
	public static string SecondsUntilHourBonusReady() {
		DateTime now = DateTime.Now;
		// Example: a claim 3000 seconds ago with the 3600-second period gives 600, which
		// ConvertTime shows as "10:00".
		hourTimer = secondsForHourly - (int)now.Subtract (hourStartTime).TotalSeconds;
		if(hourTimer <= 0) hourTimer = 0;
		return ConvertTime(hourTimer);
	}
	
	private static int DayCheck() {
		day = PlayerPrefs.GetInt("day", startDay);
		
		DateTime now = DateTime.Today;
		// Both dates fall at midnight, so this is a whole number of days since the last day
		// redemption.
		int dayCount = (int)now.Subtract(dayStartDate).TotalDays;
		
		dayReady = false;
		if(dayCount == 0) {
			return 0;
		}else if(dayCount == 1) {
			dayReady = true;
			return 1;
		}else {
			DayReset();
			DayInit();
			return 0;
		}
	}

	private static void DayReset() {
		PlayerPrefs.SetString("dayStartDate", string.Empty);
		day = startDay;
		PlayerPrefs.SetInt("day", startDay);
		dayReady = false;
	}
	
	private static void HourRestart() {
		PlayerPrefs.SetString("timeOfLastHourBonus", DateTime.Now.ToString("yyyyMMddHHmmss"));
		HourInit();
	}
	
	public static void RedeemBonus(string bonusType) {
		switch(bonusType) {
			case "hour":
				// hourTimer is only as current as the last SecondsUntilHourBonusReady call.
				if(hourTimer <= 0) HourRestart();
				break;
			case "day":
				// No readiness check is made here. Today is stored as the new start, so DayCheck
				// returns 0 until tomorrow.
				day++;
				dayReady = false;
				dayStartDate = DateTime.Today;
				PlayerPrefs.SetString("dayStartDate", DateTime.Today.ToString("yyyyMMddHHmmss"));
				PlayerPrefs.SetInt("day", day);
				break;
		}
	}
	
	public static int GetStreak() {
		// Stored day minus one, or -1 when nothing is stored.
		return PlayerPrefs.GetInt("day", 0) - 1;
	}
	
	public static void EnableNotifications() {		
	}
	
	private static string ConvertTime(int seconds) {
		if(seconds <= 0) {
			return "00:00";
		}
		// Example: 125 seconds gives 2 minutes and 5 seconds, formatted as "02:05".
		int minutes = Mathf.FloorToInt(seconds/60);
		seconds = seconds - (minutes * 60);
		return string.Format( "{0:00}:{1:00}", minutes, seconds);
	}
	
	public static void AddNotification(string title = "Free Clams!", string message = "Your free clams are ready to collect!") {
		DateTime eightAMTomorrow = DateTime.Today;
		eightAMTomorrow = eightAMTomorrow.AddHours(24+notifyHour);
		DateTime now = DateTime.Now; 
		int seconds = (int)eightAMTomorrow.Subtract(now).TotalSeconds;

		if(seconds > 0) eNotifications.Schedule(seconds, title, message);
	}
	
}
