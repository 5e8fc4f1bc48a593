/*
 * Plays whole rounds by broadcasting menu actions, holding the simulated mouse button and stepping
 * the engine, then checks what each round leaves behind. Tutorial checks cover hints that stop
 * time and the tutorial coming back after six scoreless rounds. Pickup checks drop prefabs at the
 * origin, and menu checks walk the back history, the restart fade and quitting from title. Each
 * test starts from TestGame.Launch, which resets preferences, static state and the engine, and
 * ends by asserting that no exception was logged.
 */
using System.IO;
using Assets.SimpleAndroidNotifications;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
	[Fact]
	public void HoldingDashesUntilACrashEndsTheRoundWithItsResults()
	{
		GameControl gc = TestGame.Launch();
		// A fixed seed makes the layout, and so the crash and the score, the same on every run.
		UnityEngine.Random.InitState(3);
		// Placements shown before the round are counted here so that only those shown during the
		// round are compared at the end.
		int ads = Advertisement.shownPlacements.Count;
		TestGame.Do(gc, "Start");
		Host.Run(1.1f);
		TestGame.Do(gc, "TutorialNo");
		Input.SetMouseButton(0, true);
		Host.Step();
		Assert.True(gc.dashing);
		// This waits at most 3600 steps for a crash and stops as soon as the state leaves playing.
		for (int i = 0; i < 3600 && gc.state == "playing"; i++) Host.Step();

		Assert.Equal("gameover", gc.state);
		Assert.True(gc.score > 0);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		// The game-over menu shows between 1.9 s and 2.1 s after the crash, with Main still open
		// at 1.9 s.
		Host.Run(1.9f);
		Assert.Equal("Main", TestGame.OpenMenu());
		Host.Run(0.2f);
		Assert.Equal("GameOver", TestGame.OpenMenu());
		// On a first round the best score equals the score, so both halves of the text carry the
		// same number.
		Assert.Equal("Score: " + gc.score + "\nBest: " + gc.score, GameObject.Find("Final").GetComponent<Text>().text);
		Assert.Equal(gc.score, PlayerPrefs.GetInt("bestScore"));
		Assert.Equal(gc.score, PlayerPrefs.GetInt("bestScore_Diver"));
		Assert.Equal(1, eTracker.GetInt("games_played", 0));
		Assert.Equal(gc.score, PlayGamesService.bestScores["LEADERBOARD_ID_SCORE"]);
		Assert.Equal(1UL, PlayGamesService.EventCount("EVENT_ID_GAME_PLAYED"));
		// Exactly one placement, the interstitial, was shown during this round.
		Assert.Equal("interstitial", Assert.Single(Advertisement.shownPlacements.GetRange(ads, Advertisement.shownPlacements.Count - ads)));
		Assert.Empty(Host.exceptions);
	}
}

public class TutorialTests
{
	[Fact]
	public void TutorialHintsFreezeTimeUntilDoneAndComesBackAfterSixScorelessRounds()
	{
		GameControl gc = TestGame.Launch();
		UnityEngine.Random.InitState(1);
		TestGame.Do(gc, "Start");
		Host.Run(1.1f);
		Assert.Equal("TutorialQuestion", TestGame.OpenMenu());
		TestGame.Do(gc, "TutorialYes");
		Host.Run(0.3f);
		Text hint = GameObject.Find("Hint").GetComponent<Text>();
		// The way is clear: time waits for the player to hold.
		Assert.Equal("Hold to dash down", hint.text);
		Assert.Equal(0f, gc.timeMultiplier);
		Input.SetMouseButton(0, true);
		Host.Run(0.3f);
		Assert.Equal(gc.startTimeMultiplier, gc.timeMultiplier);
		// This steps until the first hint is replaced, giving up after 600 steps.
		for (int i = 0; i < 600 && hint.text == "Hold to dash down"; i++) Host.Step();
		Assert.Equal("Let go to slow down", hint.text);
		Assert.Equal(0f, gc.timeMultiplier);
		Input.SetMouseButton(0, false);
		Host.Run(0.3f);
		Assert.Equal(gc.startTimeMultiplier, gc.timeMultiplier);

		TestGame.Do(gc, "TutorialDone");
		Assert.Equal("Main", TestGame.OpenMenu());
		Assert.Equal("playing", gc.state);
		Assert.Equal(0, PlayerPrefs.GetInt("tutorial"));
		// Rounds end through gc.GameOver with no points scored. Restarting after rounds one to
		// five goes straight to playing, and after the sixth, Start leads to the tutorial again.
		for (int round = 1; round <= 6; round++)
		{
			gc.GameOver();
			Host.Run(2.1f);
			TestGame.Do(gc, "Restart");
			Host.Run(1.1f);
			TestGame.Do(gc, "Start");
			Assert.Equal(round < 6 ? "playing" : "tutorial", gc.state);
		}
		Assert.Empty(Host.exceptions);
	}
}

public class PickupTests
{
	static void Drop(Transform prefab)
	{
		// The prefab is placed at the origin and one step runs, so by the next line it has been
		// collected or has collided.
		Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		Host.Step();
	}

	[Fact]
	public void CoinsCountOneOrTwoWithTheDoublerAndEggsUnlockTheHiddenTheme()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "Start");
		Host.Run(1.1f);
		TestGame.Do(gc, "TutorialNo");
		Drop(gc.coinPrefab);
		Assert.Equal(1, gc.coins);
		Drop(gc.specials[0]);
		Assert.Equal("1/2 eggs", gc.GetData("collectmessage"));
		// The obstacle ends the round, and the game-over menu follows about 2 s later.
		Drop(gc.obstaclePrefab);
		Host.Run(2.1f);
		Assert.Equal("GameOver", TestGame.OpenMenu());

		// With the coin doubler earned, the next coin counts two, so the total goes from 1 to 3.
		TestGame.Do(gc, "CoinDoublerVideo");
		Host.Step();
		TestGame.Do(gc, "Restart");
		Host.Run(1.1f);
		TestGame.Do(gc, "Start");
		Drop(gc.coinPrefab);
		Assert.Equal(3, gc.coins);
		Drop(gc.specials[0]);
		// The second egg completes the set, but the hidden theme stays locked until the round
		// ends. At that point Inventory opens with it unlocked and selected, and the egg count is
		// reset to 0.
		Assert.Equal("locked", gc.themes[3].status);
		Drop(gc.obstaclePrefab);
		Host.Run(2.1f);
		Assert.Equal("Inventory", TestGame.OpenMenu());
		Assert.Equal("unlocked", gc.themes[3].status);
		Assert.Equal("Bunny", PlayerPrefs.GetString("themeID"));
		Assert.Equal(0, PlayerPrefs.GetInt("specialeggs"));
		Assert.Empty(Host.exceptions);
	}
}

public class MenuTests
{
	[Fact]
	public void MenusGoBackThroughTheHistoryRestartThroughTheFadeAndQuitFromTitle()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "Settings");
		Assert.Equal("Settings", TestGame.OpenMenu());
		// Escape goes back one step in the menu history.
		Input.PressKey("escape");
		Host.Step();
		Assert.Equal("Title", TestGame.OpenMenu());
		TestGame.Do(gc, "Start");
		Host.Run(1.1f);
		TestGame.Do(gc, "TutorialNo");
		gc.GameOver();
		Host.Run(2.1f);
		TestGame.Do(gc, "Shop");
		Assert.Equal("Shop", TestGame.OpenMenu());
		TestGame.Do(gc, "Back");
		Assert.Equal("GameOver", TestGame.OpenMenu());

		TestGame.Do(gc, "Restart");
		// Restart first shows FadeOut and reaches the title about 1.1 s later.
		Assert.Equal("FadeOut", TestGame.OpenMenu());
		Host.Run(1.1f);
		Assert.Equal("Title", TestGame.OpenMenu());
		Assert.Equal("title", gc.state);
		// On the title screen, escape asks to quit. Quitting also schedules four notifications and
		// writes the preferences file in persistentDataPath.
		Input.PressKey("escape");
		Host.Step();
		Assert.True(Host.quitRequested);
		Assert.Equal(4, NotificationManager.scheduled.Count);
		Assert.Contains("bestScore", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")));
		Assert.Empty(Host.exceptions);
	}
}
