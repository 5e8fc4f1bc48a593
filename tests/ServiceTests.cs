/*
 * Exercises the game's online and platform services: quests, leaderboards and achievements, rating
 * and social-link rewards, reminder notifications, replay recording, the more-games link with its
 * cheat entrance, and the Play Games client factory. Most tests launch to the demo, drive actions
 * through TestGame.Do or play one TestGame.Round, and then read what each service recorded. That
 * means scores, event counts, opened URLs and scheduled notifications, checked together with
 * coins, clams and the open menu.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

static class ServiceGame
{
	// Saved progress first, then the example's scene to the demo.
	public static GameControl Launch(params string[] unlocked)
	{
		// Each id becomes a theme_<id> flag of 1, saved before launch so that those themes are
		// already unlocked when the game reads its preferences.
		return TestGame.Launch(() => { foreach (string id in unlocked) PlayerPrefs.SetInt("theme_" + id, 1); });
	}
}

public class QuestsTests
{
	[Fact]
	public void AGamePlayedCompletesTheQuestShownOnTheBadgeAndItsClaimGivesClams()
	{
		GameControl gc = TestGame.Launch();
		// This quest completes after one games-played event and rewards 50 clams, which takes the
		// launch balance of 9 to 59.
		PlayGamesService.DefineQuest("dive", "EVENT_ID_GAME_PLAYED", 1, "clams:50");
		TestGame.Round(gc);

		Assert.Equal("GameOver", TestGame.OpenMenu());
		// Points are reported as an event whose count equals the round's score.
		Assert.Equal((ulong)gc.score, PlayGamesService.EventCount("EVENT_ID_POINTS_SCORED"));
		Assert.Equal(1, eQuests.activeQuests);
		Assert.True(eQuests.canCollect);
		Transform badge = GameObject.Find("GameOver").transform.Find("Quests");
		Assert.Equal(1f, badge.GetComponent<CanvasGroup>().alpha);
		// The badge is fully visible and shows the number of active quests.
		Assert.Equal("1", badge.GetComponentInChildren<Text>().text);

		TestGame.Do(gc, "Quests");
		Assert.Equal(59, gc.clams);
		Assert.Equal("RewardClams", TestGame.OpenMenu());
		Assert.Equal(0, eQuests.activeQuests);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void RewardDataGivesCoinsOrACharacterAndAnUnfinishedQuestWaits()
	{
		GameControl gc = TestGame.Launch();
		// Reward data takes three forms: a bare number gives coins, theme:<id> unlocks a character
		// and clams:<n> gives clams. The later quest needs two events, so after one increment it
		// stays active and nothing can be collected.
		PlayGamesService.DefineQuest("coins", "EVENT_ID_GAME_PLAYED", 1, "30");
		PlayGamesService.DefineQuest("turtle", "EVENT_ID_GAME_PLAYED", 1, "theme:Turtle");
		PlayGamesService.DefineQuest("later", "EVENT_ID_GAME_PLAYED", 2, "clams:50");
		eQuests.IncrementEvent("EVENT_ID_GAME_PLAYED", 1);
		Assert.Equal(3, eQuests.activeQuests);

		TestGame.Do(gc, "Quests");
		Assert.Equal(30, gc.coins);
		Assert.Equal("unlocked", gc.themes[2].status);
		Assert.Equal(9, gc.clams);
		Assert.Equal(1, eQuests.activeQuests);
		Assert.False(eQuests.canCollect);
	}
}

public class LeaderboardsAndAchievementsTests
{
	[Fact]
	public void AGameOverReportsScoresAndProgressAndTheScreensListThem()
	{
		GameControl gc = TestGame.Launch();
		Assert.Equal("on", gc.GetData("logged_in"));
		TestGame.Round(gc);

		Assert.Equal(gc.score, PlayGamesService.bestScores["LEADERBOARD_ID_SCORE"]);
		Assert.Equal(gc.score, PlayGamesService.bestScores["LEADERBOARD_ID_AGGREGATE_SCORE"]);
		// Progress toward the score-100 achievement is the score capped at 100; the last argument
		// is the decimal precision of the comparison.
		Assert.Equal(Math.Min(gc.score, 100), PlayGamesService.achievementProgress["ACHIEVEMENT_ID_SCORE_100"], 3);
		Assert.Equal(1, PlayGamesService.achievementProgress["ACHIEVEMENT_ID_GAMES_100"], 3);
		TestGame.Do(gc, "Leaderboard");
		TestGame.Do(gc, "Achievements");
		// The Leaderboard and Achievements actions log each entry as a line indented by two
		// spaces.
		Assert.Contains("  LEADERBOARD_ID_SCORE: " + gc.score, Debug.lines);
		Assert.Contains("  ACHIEVEMENT_ID_GAMES_100: 1%", Debug.lines);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void TheAggregateAddsEachCharactersBestAndUnlockingReportsTheCharacters()
	{
		GameControl gc = TestGame.Launch(() =>
		{
			PlayerPrefs.SetInt("bestScore_Shark", 40);
			PlayerPrefs.SetInt("clams", 100);
		});
		TestGame.Round(gc);
		// The aggregate leaderboard adds up every character's best score: Shark's saved 40 plus
		// this round's score for the starting character.
		Assert.Equal(40 + gc.score, PlayGamesService.bestScores["LEADERBOARD_ID_AGGREGATE_SCORE"]);

		// Buying theme 2 leaves two characters owned, which reads as 20 on the ten-character
		// achievement and 10 on the twenty-character one.
		gc.ThemeBuy(2, true);
		Assert.Equal(20, PlayGamesService.achievementProgress["ACHIEVEMENT_ID_CHARACTERS_10"], 3);
		Assert.Equal(10, PlayGamesService.achievementProgress["ACHIEVEMENT_ID_CHARACTERS_20"], 3);
	}
}

public class RatingAndSocialLinksTests
{
	[Fact]
	public void ALinkRewardAsksForARatingAndRatingOpensTheStorePage()
	{
		GameControl gc = ServiceGame.Launch("Shark", "Turtle");
		TestGame.Do(gc, "Twitter");
		// The link reward is paid about a second after the link opens: 100 coins and the
		// RewardCoins menu.
		Host.Run(1f);
		Assert.Equal(100, gc.coins);
		Assert.Equal("RewardCoins", TestGame.OpenMenu());

		// After the reward menu closes, RateUs opens because three characters are unlocked and the
		// game has not been rated.
		gc.RewardCoinsMenuAfter();
		Assert.Equal("RateUs", TestGame.OpenMenu());
		TestGame.Do(gc, "Rating");
		Assert.Equal("GameOver", TestGame.OpenMenu());
		Assert.EndsWith("?id=com.elvonia.Dive", Application.openedURLs.Last());
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void LinksRewardOnlyOnce()
	{
		GameControl gc = TestGame.Launch();
		// Both links are opened twice. Each one opens its page every time, for four URLs, but pays
		// only the first time: 10 clams on top of 9, and 100 coins.
		for (int i = 0; i < 2; i++)
		{
			TestGame.Do(gc, "Facebook");
			Host.Run(1.1f);
			TestGame.Do(gc, "Twitter");
			Host.Run(1.1f);
		}
		Assert.Equal(19, gc.clams);
		Assert.Equal(100, gc.coins);
		Assert.Equal(4, Application.openedURLs.Count);
	}

	[Fact]
	public void RatingIsAskedOnlyAfterABigRewardWithThreeCharactersAndCoinsWhenNotRated()
	{
		GameControl gc = ServiceGame.Launch("Shark");
		gc.clams = 100;
		gc.coins = 100;
		gc.rewardAmount = 51;
		gc.RewardCoinsMenuAfter();
		Assert.Equal("GameOver", TestGame.OpenMenu());

		gc.ThemeBuy(2, true);
		gc.coins = 99;
		gc.RewardCoinsMenuAfter();
		Assert.Equal("GameOver", TestGame.OpenMenu());

		gc.coins = 100;
		gc.rewardAmount = 50;
		gc.RewardCoinsMenuAfter();
		Assert.Equal("GameOver", TestGame.OpenMenu());

		TestGame.Do(gc, "Rating");
		Assert.Equal(gc.version, PlayerPrefs.GetString("eRating_versionRated"));
		gc.rewardAmount = 51;
		gc.RewardCoinsMenuAfter();
		Assert.Equal("GameOver", TestGame.OpenMenu());
	}
}

public class NotificationsTests
{
	[Fact]
	public void LeavingSchedulesTheRemindersComingBackClearsThemAndQuittingSchedulesThem()
	{
		GameControl gc = TestGame.Launch();
		// Pausing schedules four reminders in a fixed order; the last one is due after seven days.
		Host.Pause(true);
		Assert.Equal(new[] { "Free clams!", "Free chest!", "The sea misses you", "Still diving?" }, NotificationManager.scheduled.Select(n => n.title));
		Assert.Equal("Your free chest is ready to open.", NotificationManager.scheduled[1].message);
		Assert.Equal(TimeSpan.FromDays(7), NotificationManager.scheduled[3].delay);

		// Resuming clears every scheduled reminder.
		Host.Pause(false);
		Assert.Empty(NotificationManager.scheduled);
		TestGame.Do(gc, "GameOver");
		Input.PressKey("escape");
		Host.Step();
		Assert.True(Host.quitRequested);
		Assert.Equal(4, NotificationManager.scheduled.Count);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void AReadyChestIsNotReminded()
	{
		GameControl gc = TestGame.Launch();
		// The cheat makes the chest ready, so its reminder is skipped and only three are
		// scheduled.
		TestGame.Do(gc, "CheatReward");
		Host.Pause(true);
		Assert.DoesNotContain("Free chest!", NotificationManager.scheduled.Select(n => n.title));
		Assert.Equal(3, NotificationManager.scheduled.Count);
	}
}

public class ReplayTests
{
	[Fact]
	public void ReplayPrimesRecordingAndAgainStopsIt()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "GameOver");
		Text button = GameObject.Find("ReplayButton").GetComponent<Text>();
		GameObject recording = UnityEngine.Object.FindObjectOfType<HideObject>().objectToHide;

		// Replay toggles recording, and the button text and the recording object change within 0.6
		// s.
		TestGame.Do(gc, "Replay");
		Host.Run(0.6f);
		Assert.Equal("Stop recording", button.text);
		Assert.True(recording.activeSelf);
		TestGame.Do(gc, "Replay");
		Host.Run(0.6f);
		Assert.Equal("Record a replay", button.text);
		Assert.False(recording.activeSelf);
		Assert.Empty(Host.exceptions);
	}
}

public class MoreGamesTests
{
	[Fact]
	public void MoreGamesOpensThePageOrWithCHeldOrFaceDownTheCheatMenu()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "MoreGames");
		Assert.Equal(new[] { "http://elvonia.com/moreapps" }, Application.openedURLs);

		// Holding c, or later lying face down, turns MoreGames into the cheat menu. The URL list
		// still has its single entry afterwards, so neither route opens the page.
		Input.SetKey("c", true);
		TestGame.Do(gc, "MoreGames");
		Assert.Equal("Cheat", TestGame.OpenMenu());
		Input.SetKey("c", false);
		TestGame.Do(gc, "Main");
		Input.deviceOrientation = DeviceOrientation.FaceDown;
		TestGame.Do(gc, "MoreGames");
		Assert.Equal("Cheat", TestGame.OpenMenu());
		Assert.Single(Application.openedURLs);
		Assert.Empty(Host.exceptions);
	}
}
