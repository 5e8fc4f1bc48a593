// Stand-in for the sign-in, leaderboards, achievements, events and quests plug-in: its log helper.
namespace GooglePlayGames.OurUtils {
	public static class Logger {
		public static void d(string message) {
			UnityEngine.Debug.Log("[PlayGames] DEBUG: " + message);
		}

		public static void w(string message) {
			UnityEngine.Debug.LogWarning("[PlayGames] WARNING: " + message);
		}
	}
}
