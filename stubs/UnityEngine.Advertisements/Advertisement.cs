// Stand-in for the ad service: videos are ready once initialised and finish as watched on the next frame; shows and the banner are recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool isInitialized = false;

		// Every placement shown, in order.
		public static readonly List<string> shownPlacements = new List<string>();

		public static void Initialize(string gameId, bool testMode = false) {
			isInitialized = true;
			Debug.Log("Ads initialised for game " + gameId + (testMode ? " (test mode)" : ""));
		}

		public static bool IsReady() {
			return isInitialized;
		}

		public static bool IsReady(string placementId) {
			return isInitialized;
		}

		public static void Show(string placementId, ShowOptions showOptions = null) {
			ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
			if (isInitialized) shownPlacements.Add(placementId);
			Debug.Log("Ad " + placementId + ": " + result);
			if (showOptions != null && showOptions.resultCallback != null) {
				Host.NextFrame(() => showOptions.resultCallback(result));
			}
		}

		public static class Banner {
			public static bool isShown = false;

			public static void Show(string placementId) {
				isShown = isInitialized;
				Debug.Log("Banner " + placementId + (isShown ? " shown" : " not ready"));
			}

			public static void Hide() {
				isShown = false;
			}
		}
	}
}
