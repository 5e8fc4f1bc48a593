/*
 * Downloads a cross-promotion offer text and icon from a per-game directory and exposes the parsed
 * offer through static fields. Initialize builds the directory and starts the download.
 * GetUpdateCR waits for both requests, builds iconSprite and splits the text into five '|' fields.
 * ready and fresh turn true only after a correctly formatted offer, and Download opens offerURL
 * only when ready. The raw offer text and a click flag are kept in PlayerPrefs, so clicked
 * survives restarts only while the offer text stays the same.
 */
using UnityEngine;
using System;
using System.Collections;

public class ePromo : MonoBehaviour {
	
	static string promoDirectory = string.Empty;

	static string promoURL = "appoffer.txt";

	static string iconURL = "appicon.png";


	public static ePromo Instance;
	
	
	private static WWW www;
	private static WWW wwwIcon;
	public static Texture2D iconTexture;
	public static Sprite iconSprite;
	
	private static string rawText;
	private static byte[] imgBytes;
	private static uint imgLength;
	
	private static bool debug;

	
	public static bool ready;
	
	public static bool fresh;
	public static bool clicked;
	
	public static string storeID = string.Empty;
	private static string offerURL = "http://elvonia.com/moreapps";
	
	public static string offer = "If you like this game, you might like our other free games";
	
	private static string yesString = "Get App Now";
	private static string noString = "No Thanks";
	
	
	void Awake () {
		DontDestroyOnLoad(this);
	}
	
	
	public static void Init(){		
		if(Instance == null){
			GameObject share_GO = new GameObject("ePromo");
			Instance = share_GO.AddComponent (typeof(ePromo)) as ePromo;
		}
	}
	
	public static void Initialize(string gameName, string suffix) {
		Init();

		promoDirectory = "http://elvonia.com/promo/"+gameName+"-"+suffix+"/";
		promoDirectory = promoDirectory.ToLower();
		CheckForUpdate();		
		
		// Runs after CheckForUpdate has already built its requests, so it only affects later
		// CheckForUpdate calls.
		if(debug) promoDirectory = "http://elvonia.com/promo/";
	}
	
	public static void CheckForUpdate() {
		ready = false;
		fresh = false;
		clicked = false;
		GetUpdate();
	}
	
	private static void GetUpdate() {
		www = new WWW(promoDirectory+promoURL);
		wwwIcon = new WWW(promoDirectory+iconURL);
		Instance.StartCoroutine(Instance.GetUpdateCR());
	}
	
	public IEnumerator GetUpdateCR() {
		if(debug) print("Promo: contacting website");
		yield return www;
		yield return wwwIcon;
		
		// Both requests must succeed. Otherwise ready stays false and the fields keep their
		// previous values.
		if(www.error == null && wwwIcon.error == null) {
			
			iconTexture = wwwIcon.texture;
			iconSprite = Sprite.Create(iconTexture, new Rect(0, 0, iconTexture.width, iconTexture.height), new Vector2(0.5f, 0.5f));
			

			
			if(debug) Debug.Log("EPROMO rawtext: " + www.text);
			rawText = string.Empty + www.text;
			
			if((PlayerPrefs.GetString("ePromoLastOffer", string.Empty) == rawText) && !debug) {
				if(PlayerPrefs.GetInt("ePromoClicked", 0) == 1) {
					clicked = true;
				}
				if(debug) Debug.Log("EPROMO: Offer stale");
			}else {
				//It's a new offer, so we can set the clicked to false!
				PlayerPrefs.SetInt("ePromoClicked", 0);
			}
			
			// Example: "id|url|text|no|yes" gives storeID "id", offerURL "url", offer "text",
			// noString "no" and yesString "yes".
			string[] rawSplit = rawText.Split(char.Parse("|"));
			
			
			
			if(rawSplit.Length != 5) {
				if(debug) Debug.Log("EPROMO: Read the offer, but not formatted correctly");
			} else {
				storeID = rawSplit[0];
				offerURL = rawSplit[1];
				offer = string.Empty + rawSplit[2];
				
				noString = rawSplit[3];
				yesString = rawSplit[4];
				
				PlayerPrefs.SetString("ePromoLastOffer", rawText);
				
				
				
				ready = true;
				fresh = true;
				if(debug) Debug.Log("StoreID: " + storeID + ": " + storeID.Length);
			}
			
			
		}else {
			if(debug) Debug.Log("EPROMO: error contacting website");
		}
		
		if(debug) Debug.Log("EPROMO: Offer loaded, ready: " + ready);
	}
	
	public static bool FreeGame() {
		
		// Returns false for IDs shorter than five characters, including the empty default.
		if(storeID.Length < 5) {
			return false;
		}else{
			return true;
		}
		
	}
	

	public static void Download() {
		if(ready) {
			Application.OpenURL(offerURL);
			clicked = true;
			PlayerPrefs.SetInt("ePromoClicked", 1);
		}
		// fresh is cleared even when no offer is ready.
		fresh = false;
	}
	
	

}
