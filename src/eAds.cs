// The game's ads: rewarded videos, interstitials, the banner and the author's more-games page.
using UnityEngine;
using UnityEngine.Advertisements;

public static class eAds {
	
	/// <summary>
	/// When true, video results and unready interstitials are logged.
	/// </summary>
	private static bool debug = false;
	
	private static string gameId = "dive-android";
	private static string videoPlacement = "rewardedVideo";
	private static string interPlacement = "interstitial";
	private static string bannerPlacement = "banner";
	
	private static string moreGamesURL = "http://elvonia.com/moreapps";
	
	public delegate void AdEventHandler();
	
	/// <summary>
	/// Raised from VideoResult once a rewarded video ends.
	/// </summary>
	public static event AdEventHandler onVideoSuccess;
	public static event AdEventHandler onVideoFailed;
	
	public static void Initialize() {
		Advertisement.Initialize(gameId, debug);
	}
	
	public static bool VideoIsReady() {
		return Advertisement.IsReady(videoPlacement);
	}
	
	public static void VideoShow() {
		// An unready video reports Failed at once through the same path, so callers hear back
		// through onVideoFailed without any video shown.
		if(!VideoIsReady()) {
			VideoResult(ShowResult.Failed);
			return;
		}
		ShowOptions options = new ShowOptions();
		options.resultCallback = VideoResult;
		Advertisement.Show(videoPlacement, options);
	}
	
	private static void VideoResult(ShowResult result) {
		if(debug) Debug.Log("EADS: video " + result);
		// Only Finished counts as success; a skipped or failed video raises onVideoFailed.
		if(result == ShowResult.Finished) {
			if(onVideoSuccess != null) onVideoSuccess();
		}else {
			if(onVideoFailed != null) onVideoFailed();
		}
	}
	
	public static void InterShow() {
		// An unready interstitial is simply skipped, with no retry.
		if(Advertisement.IsReady(interPlacement)) {
			Advertisement.Show(interPlacement);
		}else if(debug) {
			Debug.Log("EADS: interstitial not ready");
		}
	}
	
	/// <summary>
	/// True shows the banner, false hides it.
	/// </summary>
	public static void BannerShow(bool show) {
		if(show) {
			Advertisement.Banner.Show(bannerPlacement);
		}else {
			Advertisement.Banner.Hide();
		}
	}
	
	public static void MoreGames() {
		Application.OpenURL(moreGamesURL);
	}
	
}
