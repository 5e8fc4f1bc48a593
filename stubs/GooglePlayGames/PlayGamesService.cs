// Stand-in for the sign-in, leaderboards, achievements, events and quests service: one in-memory server shared by every client, and the client logic against it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.BasicApi {
	// The server: what every client reads and writes. The host or a test defines the quests.
	public static class PlayGamesService {
		public static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
		public static readonly Dictionary<string, double> achievementProgress = new Dictionary<string, double>();
		public static readonly Dictionary<string, ulong> eventCounts = new Dictionary<string, ulong>();
		public static readonly List<Quest> quests = new List<Quest>();

		public static void DefineQuest(string id, string eventId, ulong goal, string rewardData) {
			quests.Add(new Quest { id = id, eventId = eventId, goal = goal, rewardData = rewardData });
		}

		public static ulong EventCount(string eventId) {
			ulong count;
			eventCounts.TryGetValue(eventId, out count);
			return count;
		}

		public static void Reset() {
			bestScores.Clear();
			achievementProgress.Clear();
			eventCounts.Clear();
			quests.Clear();
		}
	}

	// What both the editor client and the device client do: sign the local player in, then talk to the server.
	public abstract class PlayGamesServiceClient : IPlayGamesClient {
		private bool authenticated = false;

		/// <summary>
		/// Always succeeds at once and calls back true before returning. The real sign-in goes to
		/// the server and can report false.
		/// </summary>
		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			OurUtils.Logger.d("Local player signed in");
			callback(true);
		}

		public bool IsAuthenticated() {
			return authenticated;
		}

		private bool SignedIn(string call) {
			if (!authenticated) OurUtils.Logger.w(call + " refused: not signed in");
			return authenticated;
		}

		public void ReportProgress(string achievementId, double percent) {
			if (!SignedIn("ReportProgress")) return;
			double old;
			PlayGamesService.achievementProgress.TryGetValue(achievementId, out old);
			PlayGamesService.achievementProgress[achievementId] = Math.Max(old, Math.Min(percent, 100.0));
		}

		public void SubmitScore(string leaderboardId, long score) {
			if (!SignedIn("SubmitScore")) return;
			long best;
			// A higher score always wins here, while a real leaderboard can be set so that lower
			// scores rank better.
			if (!PlayGamesService.bestScores.TryGetValue(leaderboardId, out best) || score > best) {
				PlayGamesService.bestScores[leaderboardId] = score;
			}
		}

		public void IncrementEvent(string eventId, uint stepsToIncrement) {
			if (!SignedIn("IncrementEvent")) return;
			PlayGamesService.eventCounts[eventId] = PlayGamesService.EventCount(eventId) + stepsToIncrement;
		}

		public List<Quest> GetQuests() {
			return authenticated ? new List<Quest>(PlayGamesService.quests) : new List<Quest>();
		}

		public void ShowLeaderboardUI() {
			if (!SignedIn("ShowLeaderboardUI")) return;
			Debug.Log("Leaderboards:");
			foreach (KeyValuePair<string, long> pair in PlayGamesService.bestScores) {
				Debug.Log("  " + pair.Key + ": " + pair.Value);
			}
		}

		public void ShowAchievementsUI() {
			if (!SignedIn("ShowAchievementsUI")) return;
			Debug.Log("Achievements:");
			foreach (KeyValuePair<string, double> pair in PlayGamesService.achievementProgress) {
				Debug.Log("  " + pair.Key + ": " + pair.Value + "%");
			}
		}

		public void ShowQuestsUI(Action<string> onRewardClaimed) {
			if (!SignedIn("ShowQuestsUI")) return;
			Debug.Log("Quests:");
			foreach (Quest quest in PlayGamesService.quests) {
				Debug.Log("  " + quest.id + ": " + quest.progress + "/" + quest.goal + (quest.claimed ? " (claimed)" : quest.complete ? " (complete)" : ""));
			}
			// Every complete, unclaimed quest is claimed with no player choice, whereas on the
			// real quests screen the player picks the reward to claim.
			foreach (Quest quest in GetQuests()) {
				if (!quest.complete || quest.claimed) continue;
				quest.claimed = true;
				onRewardClaimed(quest.rewardData);
			}
		}
	}
}
