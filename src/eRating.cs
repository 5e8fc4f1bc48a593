/*
 * Remembers in PlayerPrefs the app version for which rating was shown or dismissed. IsRated
 * compares it with the version passed to Initialize, so a new version asks again.
 */
using UnityEngine;
using System.Text;

public static class eRating {
	
	private static string url;
	
	private static string versionCheck;
	
	private static string versionRated;
	
	
	public static void Initialize(string newVersion, string newUrl) {
		versionRated = PlayerPrefs.GetString("eRating_versionRated", string.Empty);
		versionCheck = newVersion;
		url = newUrl;
	}
	
	public static bool IsRated() {
		if(versionRated == versionCheck) {
			return true;
		}else {
			return false;
		}
	}
	
	public static void Show() {
		Application.OpenURL(url);
		Disable();
	}
	
	public static void Disable() {
		versionRated = versionCheck;
		PlayerPrefs.SetString("eRating_versionRated", versionRated);
	}

}
