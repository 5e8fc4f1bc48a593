// The game's social service: sign-in, achievements and leaderboards through the platform's games client.
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public static class eSocial {
	
	private static bool debug = false;
	
	public static IPlayGamesClient client;
	
	public static void Initialize(string gameName, string version) {
		if(debug) Debug.Log("ESOCIAL: Initialize " + gameName + " " + version);
		client = PlayGamesClientFactory.GetPlatformPlayGamesClient(PlayGamesClientConfiguration.DefaultConfiguration);
		SignIn();
	}
	
	private static void SignIn() {
		client.Authenticate(success => {
			if(debug) Debug.Log("ESOCIAL: signed in: " + success);
		});
	}
	
	public static bool LoggedIn() {
		// False until Initialize has created the client, so calls made before then are ignored.
		return client != null && client.IsAuthenticated();
	}
	
	public static void ReportProgress(string achievementId, float percent) {
		if(!LoggedIn()) return;
		client.ReportProgress(achievementId, percent);
	}
	
	public static void ReportScore(int score, string leaderboardId) {
		if(!LoggedIn()) return;
		client.SubmitScore(leaderboardId, score);
	}
	
	public static void ShowUI() {
		if(client == null) return;
		// Sign-in reports through a callback, so the screen opens only if the player counts as
		// signed in when checked again.
		if(!LoggedIn()) SignIn();
		if(LoggedIn()) client.ShowLeaderboardUI();
	}
	
	public static void ShowAchievementsUI() {
		if(client == null) return;
		if(!LoggedIn()) SignIn();
		if(LoggedIn()) client.ShowAchievementsUI();
	}
	
}
