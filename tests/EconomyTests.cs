/*
 * Drives the shop, coin doubler, video rewards, gift cards, chests, fishing and featured panel of
 * a running game through TestGame and Host. Each test launches a game and triggers named actions
 * with TestGame.Do. It then reads widgets found by name through Economy.Widget and checks
 * currencies, the open menu and saved PlayerPrefs. Elapsed time is staged by writing past
 * timestamps in Stamp's format into PlayerPrefs from the setup action given to Launch or Relaunch.
 * StandardPurchasingModule answers for the store, and purchases grant nothing until
 * approvePurchases is set.
 */
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

static class Economy
{
	/// <summary>
	/// Searches every T under the first Menu found, inactive objects included, and returns the
	/// first whose name matches, or null when none does.
	/// </summary>
	public static T Widget<T>(string name) where T : Component
	{
		return Array.Find(UnityEngine.Object.FindObjectOfType<Menu>().GetComponentsInChildren<T>(true), c => c.name == name);
	}

	/// <summary>
	/// Four-digit year, then two-digit month, day, 24-hour hour, minute and second with no
	/// separators, taken from local time.
	/// </summary>
	public static string Stamp(DateTime time)
	{
		return time.ToString("yyyyMMddHHmmss");
	}
}

public class ShopTests
{
	[Fact]
	public void ShopShowsPricesAndGrantsOnlyApprovedPurchases()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "Shop");
		IAPButton coins = Economy.Widget<IAPButton>("coins1");
		Assert.Equal("2,000 coins", coins.titleLabel.text);
		Assert.Equal("$0.99", coins.priceLabel.text);

		// Purchases are not approved yet, so buying grants nothing and the shop stays open.
		coins.Buy();
		Assert.Equal(0, gc.coins);
		Assert.Equal("Shop", TestGame.OpenMenu());

		StandardPurchasingModule.approvePurchases = true;
		coins.Buy();
		Assert.Equal(2000, gc.coins);
		Assert.Equal("RewardCoins", TestGame.OpenMenu());
		Economy.Widget<IAPButton>("clams1").Buy();
		// A fresh game starts with 9 clams, so clams1 must add 200 to reach 209.
		Assert.Equal(209, gc.clams);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void CoinDoublerPurchaseKeepsTheDoublerAndAdsOff()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "CoinDoublerBuy");
		Assert.False(gc.coinDoublerUnlocked);
		StandardPurchasingModule.approvePurchases = true;
		TestGame.Do(gc, "CoinDoublerBuy");
		Assert.Equal("RewardCoinDoubler", TestGame.OpenMenu());

		// With eTimerData emptied there is no timed doubler left, so the doubler that is still on,
		// with ads off, comes from the purchase, and CheckCoinDoubler has no time to show.
		gc = TestGame.Relaunch(() => PlayerPrefs.SetString("eTimerData", string.Empty));
		Assert.Equal(string.Empty, gc.CheckCoinDoubler());
		Assert.True(gc.coinDoubler);
		Assert.False(gc.adsOn);
		TestGame.Do(gc, "CoinDoubler");
		Assert.All(Economy.Widget<CoinDoublerMenu>("Buttons").buttons, b => Assert.False(b.gameObject.activeSelf));
	}

	[Fact]
	public void RestoreBringsBackAnApprovedCoinDoublerEvenWhileAVideoOneRuns()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "CoinDoublerVideo");
		Host.Step();
		// Marking the product as owned in the store is what Restore finds, even though a video
		// doubler is already running.
		StandardPurchasingModule.ownedProducts.Add("com.elvonia.dive.coindoubler");
		TestGame.Do(gc, "Shop");
		TestGame.Do(gc, "Restore");
		Assert.True(gc.coinDoublerUnlocked);
		Assert.Equal(1, PlayerPrefs.GetInt("coinDoubler"));
		Assert.Equal("Purchases restored", Economy.Widget<Text>("Restored").text);
		Assert.Empty(Host.exceptions);
	}
}

public class CoinDoublerTests
{
	[Fact]
	public void VideoTurnsTheDoublerOnForItsMinutes()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "CoinDoubler");
		Transform video = Economy.Widget<CoinDoublerMenu>("Buttons").buttons[1];
		Assert.True(video.GetComponent<CanvasGroup>().interactable);
		TestGame.Do(gc, "CoinDoublerVideo");
		Host.Step();
		Assert.Equal("RewardCoinDoubler", TestGame.OpenMenu());
		Assert.True(gc.coinDoubler);
		// Five minutes start from the video, and the pattern allows up to ten seconds to pass
		// before the check: 05:00 down to 04:50.
		Assert.Matches("^(05:00|04:5[0-9])$", gc.CheckCoinDoubler());

		TestGame.Do(gc, "CoinDoubler");
		// A running timer shows at full alpha with a four- or five-minute reading and disables the
		// video button; once expired, the same label is emptied and dimmed to 0.5.
		Assert.Equal(1f, Economy.Widget<CanvasGroup>("Timer").alpha);
		Assert.Matches("^0[45]:", Economy.Widget<Text>("Timer").text);
		Assert.False(video.GetComponent<CanvasGroup>().interactable);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void ExpiredTimerTurnsTheDoublerOff()
	{
		// A timer entry is the key coinDoubler, a colon, a Stamp and a newline; a stamp 30 seconds
		// in the past already counts as expired.
		GameControl gc = TestGame.Launch(() => PlayerPrefs.SetString("eTimerData", "coinDoubler:" + Economy.Stamp(DateTime.Now.AddSeconds(-30)) + "\n"));
		// The flag is forced on, so opening the menu must be what turns it off.
		gc.coinDoubler = true;
		TestGame.Do(gc, "CoinDoubler");
		Assert.False(gc.coinDoubler);
		Assert.Equal(string.Empty, Economy.Widget<Text>("Timer").text);
		Assert.Equal(0.5f, Economy.Widget<CanvasGroup>("Timer").alpha);

		gc = TestGame.Relaunch(() => PlayerPrefs.SetString("eTimerData", "coinDoubler:" + Economy.Stamp(DateTime.Now.AddHours(-1)) + "\n"));
		Assert.Equal(string.Empty, gc.CheckCoinDoubler());
		// An hour-old entry is dropped from the saved eTimerData, leaving it empty.
		Assert.Equal(string.Empty, PlayerPrefs.GetString("eTimerData"));
	}
}

public class FreeVideoCoinsTests
{
	[Fact]
	public void VideoGivesTwentyCoinsOrFortyWithTheDoubler()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "FreeCoins");
		Host.Step();
		Assert.Equal(20, gc.coins);
		Assert.Equal("RewardCoins", TestGame.OpenMenu());
		Assert.Equal("20", Economy.Widget<Text>("Amount").text);
		gc.coinDoubler = true;
		TestGame.Do(gc, "FreeCoins");
		Host.Step();
		// From 0 coins the first video pays 20; with the doubler the next pays 40, so 20 + 40 =
		// 60.
		Assert.Equal(60, gc.coins);
		Assert.Empty(Host.exceptions);
	}
}

public class FreeClamsTests
{
	[Fact]
	public void HourlyCardCountsDownThenPaysOnce()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "Gift");
		GiftCollect hourly = Economy.Widget<GiftCollect>("Hourly");
		// A new game's hourly countdown has just begun, so the label reads 60:00 or a value within
		// the next minute, and collecting leaves the starting 9 clams.
		Assert.Matches("^(60:00|59:[0-5][0-9])$", hourly.mainLabel.text);
		hourly.Collect();
		Assert.Equal(9, gc.clams);

		gc = TestGame.Relaunch(() => PlayerPrefs.SetString("timeOfLastHourBonus", Economy.Stamp(DateTime.Now.AddHours(-2))));
		TestGame.Do(gc, "Gift");
		hourly = Economy.Widget<GiftCollect>("Hourly");
		Assert.Equal("FREE", hourly.mainLabel.text);
		hourly.Collect();
		// The second Collect pays nothing, so 9 becomes 10, not 11.
		hourly.Collect();
		Assert.Equal(10, gc.clams);
		Assert.Equal("RewardClams", TestGame.OpenMenu());
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void DailyCardPaysOnTheReadyDayAndKeepsTheStreak()
	{
		GameControl gc = TestGame.Launch(() =>
		{
			PlayerPrefs.SetInt("day", 3);
			PlayerPrefs.SetString("dayStartDate", Economy.Stamp(DateTime.Today.AddDays(-1)));
		});
		TestGame.Do(gc, "Gift");
		Assert.Equal("2 day streak!", Economy.Widget<Text>("Streak").text);
		Assert.True(Economy.Widget<GiftCollect>("Day2").checkmark.activeSelf);
		Economy.Widget<GiftCollect>("Day2").Collect();
		Economy.Widget<GiftCollect>("Day3").Collect();
		Economy.Widget<GiftCollect>("Day3").Collect();
		// Together the three collects add 15 to the starting 9 clams.
		Assert.Equal(24, gc.clams);
		TestGame.Do(gc, "Gift");
		Assert.Equal("3 day streak!", Economy.Widget<Text>("Streak").text);

		gc = TestGame.Relaunch(() => PlayerPrefs.SetString("dayStartDate", Economy.Stamp(DateTime.Today.AddDays(-2))));
		TestGame.Do(gc, "Gift");
		Economy.Widget<GiftCollect>("Day1").Collect();
		Assert.Equal(29, gc.clams);
		// With the start two days back, Day1 pays 5 (24 to 29) and the saved day becomes 2.
		Assert.Equal(2, PlayerPrefs.GetInt("day"));
	}

	[Fact]
	public void GiftButtonShowsTheGiftsReady()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "GameOver");
		Host.Run(0.2f);
		GameObject badge = Economy.Widget<GiftButton>("GiftButton").badgeGO;
		// The badge counts ready gifts: 1 on a fresh game, 2 once the hourly bonus is due as well.
		Assert.Equal("1", badge.GetComponentInChildren<Text>().text);

		gc = TestGame.Relaunch(() => PlayerPrefs.SetString("timeOfLastHourBonus", Economy.Stamp(DateTime.Now.AddHours(-2))));
		TestGame.Do(gc, "GameOver");
		Host.Run(0.2f);
		badge = Economy.Widget<GiftButton>("GiftButton").badgeGO;
		Assert.True(badge.activeSelf);
		Assert.Equal("2", badge.GetComponentInChildren<Text>().text);
	}
}

public class ChestAndFishingTests
{
	[Fact]
	public void FreeChestPaidWithCoinsPaysFreebieCoins()
	{
		GameControl gc = TestGame.Launch(() => PlayerPrefs.SetString("timeOfLastFreeChest", Economy.Stamp(DateTime.Now.AddHours(-1))));
		gc.AddCoin(100);
		// With the last free chest an hour back, timeLeft reads 5:00; CheatReward turns it to
		// FREE, and opening the chest sets it to 6:00.
		Assert.Equal("5:00", gc.GetData("timeLeft"));
		TestGame.Do(gc, "CheatReward");
		Assert.Equal("FREE", gc.GetData("timeLeft"));
		TestGame.Do(gc, "OpenChest");
		Assert.Equal("UnlockCoins", TestGame.OpenMenu());
		Assert.Equal("6:00", gc.GetData("timeLeft"));

		OpenTreasure chest = Economy.Widget<OpenTreasure>("UnlockCoins");
		chest.CheckOpen("coins");
		// Opening with coins takes all 100 at once, and the Open animation and sound start before
		// the reward screen, which comes after 3.1 seconds.
		Assert.Equal(0, gc.coins);
		Assert.Equal("Open", chest.animationToPlay[0].playing);
		Assert.Equal(chest.openSound, gc.GetComponent<AudioSource>().lastPlayed);
		Host.Run(3.1f);
		Assert.Equal("RewardCoins", TestGame.OpenMenu());
		// The reward pays 100 to 120 coins onto the emptied balance.
		Assert.InRange(gc.coins, 100, 120);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void ChestWithTooFewCoinsOrClamsIsADud()
	{
		GameControl gc = TestGame.Launch();
		gc.AddCoin(99);
		TestGame.Do(gc, "OpenChest");
		OpenTreasure chest = Economy.Widget<OpenTreasure>("UnlockCoins");
		chest.CheckOpen("coins");
		chest.CheckOpen("clams");
		// 99 coins is one short of the 100 price and 9 clams one short of 10, so both tries play
		// the dud sound and take nothing; one more clam lets the 10-clam price go through.
		Assert.Equal(99, gc.coins);
		Assert.Equal(9, gc.clams);
		Assert.Equal(chest.dudSound, gc.GetComponent<AudioSource>().lastPlayed);
		gc.AddClam(1);
		chest.CheckOpen("clams");
		Assert.Equal(0, gc.clams);
		Assert.Equal(99, gc.coins);
	}

	[Fact]
	public void FishingUnlocksACharacterAndARepeatGivesAClam()
	{
		GameControl gc = TestGame.Launch();
		gc.AddCoin(300);
		// Shark first; then a pick among the buyable themes past it, which is Turtle alone.
		foreach (string theme in new string[] { "Shark", "Turtle", "Turtle" })
		{
			TestGame.Do(gc, "GoFishing");
			Assert.Equal("Unlock", TestGame.OpenMenu());
			Economy.Widget<OpenTreasure>("Unlock").CheckOpen("coins");
			Host.Run(3.1f);
			Assert.Equal("Inventory", TestGame.OpenMenu());
			Assert.Equal(theme, gc.rewardTheme);
		}
		// Three rounds at 100 coins use up the 300 added; only the repeated Turtle adds a clam, 9
		// to 10.
		Assert.Equal(0, gc.coins);
		Assert.Equal(10, gc.clams);
		Assert.Equal("unlocked", gc.themes[2].status);
		Assert.Empty(Host.exceptions);
	}
}

public class FeaturedPanelTests
{
	// The featured buttons sit 180 apart: Quests, OpenChest, GoFishing, FreeClams, WatchVideo, ...
	static void AssertFeatured(int index)
	{
		// Each index moves the content 180 further left of 1170: index 3 gives 1170 - 4 * 180 =
		// 450.
		Assert.Equal(1170f - (index + 1) * 180f, Economy.Widget<ScrollRect>("Featured").content.localPosition.x);
	}

	[Fact]
	public void GameOverFeaturesTheGiftAndSellsALockedCharacter()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "GameOver");
		AssertFeatured(3);
		Transform panel = Economy.Widget<FeatureControl>("Feature").transform;
		Assert.True(panel.Find("MoreGames").gameObject.activeSelf);
		Assert.NotEqual(0, gc.upsellID);
		Assert.Equal("locked", gc.themes[gc.upsellID].status);

		gc.feature = "UpsellActive";
		gc.RefreshUI();
		Assert.True(panel.Find("UpsellActive").gameObject.activeSelf);
		Assert.False(panel.Find("MoreGames").gameObject.activeSelf);
		// Setting feature to UpsellActive and refreshing swaps the MoreGames child for the upsell
		// one and keeps the panel clickable.
		Assert.True(panel.GetComponent<Button>().interactable);

		TestGame.Do(gc, "InventoryUpsell");
		Host.Step();
		Assert.Equal(gc.themes[gc.upsellID].title, Economy.Widget<Inventory>("Inventory").itemName.text);
		gc.AddClam(100);
		TestGame.Do(gc, "BuyUpsell");
		Assert.Equal("Shop", TestGame.OpenMenu());
		// The clams stay at 109, the starting 9 plus the 100 added, and the shop opens.
		Assert.Equal(109, gc.clams);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void PanelPicksByItsRules()
	{
		GameControl gc = TestGame.Launch(() => PlayerPrefs.SetString("dayStartDate", Economy.Stamp(DateTime.Today)));
		// With this seed the random pick is FreeClams and the one-in-five video roll comes up.
		UnityEngine.Random.InitState(12);
		TestGame.Do(gc, "GameOver");
		// Index 4 is x = 270; a finished quest then gives 990, 100 added coins give 630 for
		// GoFishing, and a chest made free by CheatReward gives 810.
		AssertFeatured(4);
		PlayGamesService.DefineQuest("dive", "EVENT_ID_GAME_PLAYED", 1, "clams:5");
		eQuests.IncrementEvent("EVENT_ID_GAME_PLAYED", 1);
		TestGame.Do(gc, "GameOver");
		AssertFeatured(0);
		gc.AddCoin(100);
		TestGame.Do(gc, "GameOver");
		AssertFeatured(2);
		TestGame.Do(gc, "CheatReward");
		TestGame.Do(gc, "GameOver");
		AssertFeatured(1);
	}
}
