/*
 * Keeps named countdown timers as expiry timestamps in a dictionary, saved to PlayerPrefs as lines
 * of "key:yyyyMMddHHmmss". Initialize must run before StartTimer or ClearTimer, which use the
 * dictionary directly. Each change rewrites the whole saved string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class eTimer  {

	private static Dictionary<string, string> timerDict = null;

	
	private static bool debug;
	
	public static void Initialize() {
		Debug.Log("ETIMER Initialize");
		string saveData = PlayerPrefs.GetString("eTimerData", string.Empty);
		timerDict = new Dictionary<string, string>();
		foreach(string eachRecord in saveData.Split('\n')){
			string[] record = eachRecord.Split(':');
			// Keys containing ':' split into more than two parts and are dropped on load.
			if(record.Length == 2){
				timerDict[record[0]] = record[1];
				Debug.Log("ETIMER key: " + record[0] + ":" + record[1]);
			}
		}


	}
	
	public static void StartTimer(string key, int expiresInSeconds) {
		DateTime expiryTime = System.DateTime.Now.AddSeconds(expiresInSeconds);
		timerDict[key] = string.Empty + expiryTime.ToString("yyyyMMddHHmmss");
		
		Save ();
	}
	
	public static int TimeLeft(string key) {
		if(timerDict == null) {
			return 0;
		}
		
		int timeLeft = 0;
		if(timerDict.ContainsKey(key)) {
			DateTime expiryTime = DateTime.ParseExact(timerDict[key], "yyyyMMddHHmmss", null);		
			DateTime nowTime = DateTime.Now;
			// Negative once the timer has expired. The stored time keeps only whole seconds, so
			// the result can be up to a second short; a 90-second timer read at once gives 89 or
			// 90.
			timeLeft = (int)expiryTime.Subtract (nowTime).TotalSeconds;
		}
		
		return timeLeft;
		
	}

	public static void ClearTimer(string key) {
		if(timerDict.ContainsKey(key)) {
			timerDict.Remove(key);
		}
		Save();
	}
	
	private static void Save() {

		string saveData = string.Empty;
		foreach(KeyValuePair<string, string> pair in timerDict){
			saveData += pair.Key + ":" + pair.Value + "\n";
		}
		
		PlayerPrefs.SetString("eTimerData", saveData);
	}

}
