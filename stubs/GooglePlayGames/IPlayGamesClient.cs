// Stand-in for the sign-in, leaderboards, achievements, events and quests plug-in: the client interface, its configuration and a quest.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi {
	public interface IPlayGamesClient {
		void Authenticate(Action<bool> callback);
		bool IsAuthenticated();
		void ReportProgress(string achievementId, double percent);
		void SubmitScore(string leaderboardId, long score);
		void IncrementEvent(string eventId, uint stepsToIncrement);
		List<Quest> GetQuests();
		void ShowLeaderboardUI();
		void ShowAchievementsUI();
		// The quests screen: hands the reward data of each completed, unclaimed quest to onRewardClaimed.
		void ShowQuestsUI(Action<string> onRewardClaimed);
	}

	public class PlayGamesClientConfiguration {
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
	}

	public class Quest {
		public string id;
		public string eventId;
		public ulong goal;
		public string rewardData;
		public bool claimed;

		public ulong progress {
			get { return Math.Min(PlayGamesService.EventCount(eventId), goal); }
		}

		public bool complete {
			get { return progress >= goal; }
		}
	}
}
