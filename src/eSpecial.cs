/*
 * Fetches a four-field special offer (ID, title, message and a new-user flag) from a per-game
 * directory. It sets ready when the player may receive the offer. An offer is withheld once its ID
 * is in the stored collected list. An offer whose flag is "true" is given only on a first run with
 * no best score. Collect records the ID and clears ready. On resume the offer is fetched again at
 * most once per calendar day.
 */
using UnityEngine;
using System;
using System.Collections;

public class eSpecial : MonoBehaviour {
	
	static string promoDirectory = string.Empty;

	static string promoURL = "special.txt";


	public static eSpecial Instance;

	
	
	private static WWW www;
	
	private static string rawText;
	
	private static bool debug = true;

	public static bool ready;
	
	public static string specialID = string.Empty;
	private static string collected;
	
	public static string title = "Thanks for Playing!";
	public static string message = "Ads Removed thanks to your friends at Elvonia.com!";
	private static string newuser = "true";

	private static string lastCheck = string.Empty;
	
	private static bool firstTime;
	
	void Awake () {
		DontDestroyOnLoad(this);
		// Awake runs inside Init's AddComponent, so debug is already false when Initialize runs.
		debug = false;
	}
	
	
	public static void Init(){		
		if(Instance == null){
			GameObject eSpecial_GO = new GameObject("eSpecial");
			Instance = eSpecial_GO.AddComponent (typeof(eSpecial)) as eSpecial;
		}
	}
	
	public static void Initialize(string gameName) {
		Init();
		
		string suffix = "android";
		
		promoDirectory = "http://elvonia.com/promo/"+gameName+"-"+suffix+"/";
		promoDirectory = promoDirectory.ToLower();
		
		collected = PlayerPrefs.GetString("eSpecial_collected", string.Empty);
		
		firstTime = PlayerPrefs.GetInt("eSpecial_firstTime", 1) == 1 ? true : false;
		
		if(PlayerPrefs.GetInt("bestScore", 0) != 0) firstTime = false;
		
		if(debug) Debug.Log("eSpecial: FirstTime: " + firstTime);
		
		CheckForUpdate();		
	}
	
	public static void CheckForUpdate() {
		ready = false;
		
		GetUpdate();
	}
	
	private static void GetUpdate() {
		www = new WWW(promoDirectory+promoURL);
		
		Instance.StartCoroutine(Instance.GetUpdateCR());
	}
	
	public IEnumerator GetUpdateCR() {
		if(debug) Debug.Log("eSpecial: contacting website: " + promoDirectory+promoURL);
		yield return www;

		
		if(www.error == null) {
			
			if(debug) Debug.Log("eSpecial rawtext: " + www.text);
			// Marks later sessions as not first-time; firstTime for this session is unchanged.
			PlayerPrefs.SetInt("eSpecial_firstTime", 0);
			
			rawText = string.Empty + www.text;
			
			
			string[] rawSplit = rawText.Split(char.Parse("|"));
			
			
			
			if(rawSplit.Length != 4) {
				if(debug) Debug.Log("eSpecial: Read the offer, but not formatted correctly");
			} else {
				specialID = rawSplit[0];
				
				
				title = rawSplit[1];
				message = rawSplit[2];
				newuser = rawSplit[3];
				
				// Each collected entry starts with '|'. Example: "|a|b" plus "|" contains "|b|",
				// so ID b is found, but an ID that merely contains b is not.
				if((collected + "|").IndexOf("|" + specialID + "|") != -1) {
					if(debug) Debug.Log("eSpecial: Already has: " + specialID);
				}else if(newuser == "true") {
					if(debug) Debug.Log("eSpecial: Must be a new user " + firstTime);
					if(firstTime) {
						ready = true;
					}
				}else {
					if(debug) Debug.Log("eSpecial: Doesn't have to be new user " + firstTime);
					ready = true;
				}
				
			}
				
		}else {
			if(debug) Debug.Log("eSpecial: error contacting website - " + www.error);
		}	
		
		// Stamped even after a failed request, so a failure is not retried on resume until the
		// next day.
		lastCheck = DateTime.Now.ToString ("yyyyMMdd");
		www.Dispose();
	}
	
	public static void Collect() {
		collected = collected + "|" + specialID;
		
		PlayerPrefs.SetString("eSpecial_collected", collected);
		ready = false;
	}
	
	void OnApplicationPause(bool leavingGame) {
		// true means the app is being paused; only resuming triggers a check.
		if(leavingGame){
			return;
		}
		
		if(lastCheck == System.DateTime.Now.ToString ("yyyyMMdd")) {
			return;
		}
		CheckForUpdate();
	}
	
}
