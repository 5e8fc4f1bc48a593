/*
 * Keeps named integer counters in a dictionary, loaded lazily from PlayerPrefs on first use by any
 * call. Changes stay in memory until a call passes save true, which writes the whole dictionary
 * back as one string of key:value lines.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class eTracker {

	private static Dictionary<string, int> statDict = null;

	private static bool debug;

	public static void Initialize() {
		if(debug) Debug.Log("ETRACKER Initialize");
		string saveData = PlayerPrefs.GetString("eTrackerData", string.Empty);
		statDict = new Dictionary<string, int>();
		// Pieces that don't split into exactly a key and a number are skipped, e.g. the empty
		// piece after the last newline, or a key holding a colon.
		foreach(string eachRecord in saveData.Split('\n')){
			string[] record = eachRecord.Split(':');
			int value;
			if(record.Length == 2 && int.TryParse(record[1], out value)){
				statDict[record[0]] = value;
				if(debug) Debug.Log("ETRACKER key: " + record[0] + ":" + record[1]);
			}
		}
	}

	public static void IncrInt(string key, int amount, bool save = false) {
		if(statDict == null) Initialize();

		int value = 0;
		// A missing key starts from 0, so IncrInt("runs", 1) on a new key stores 1.
		statDict.TryGetValue(key, out value);
		statDict[key] = value + amount;
		if(debug) Debug.Log("ETRACKER " + key + ": " + statDict[key]);

		if(save) Save();
	}

	public static void SetInt(string key, int value, bool save = false) {
		if(statDict == null) Initialize();

		statDict[key] = value;
		if(debug) Debug.Log("ETRACKER " + key + ": " + value);

		if(save) Save();
	}

	public static int GetInt(string key, int defaultValue = 0) {
		if(statDict == null) Initialize();

		int value;
		if(statDict.TryGetValue(key, out value)) {
			return value;
		}
		return defaultValue;
	}

	private static void Save() {
		string saveData = string.Empty;
		foreach(KeyValuePair<string, int> pair in statDict){
			saveData += pair.Key + ":" + pair.Value + "\n";
		}

		PlayerPrefs.SetString("eTrackerData", saveData);
	}

}
