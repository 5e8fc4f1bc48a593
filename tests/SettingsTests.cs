/*
 * Covers settings that must survive a restart, the character carousel and the cheat menu. Toggles
 * and the language are changed, then checked again after TestGame.Relaunch, which keeps saved
 * preferences but resets static state and the engine. The Inventory carousel is driven with
 * simulated pointer drags through selecting, buying, the locked-character messages and playing.
 * The cheat menu's grants and its clear are checked against coins, clams, best score, themes, the
 * bonus timer and freebies.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void TogglesAreKeptAndTheLanguageChanges()
	{
		GameControl gc = TestGame.Launch();
		TestGame.Do(gc, "Settings");
		TestGame.Do(gc, "SoundToggle");
		TestGame.Do(gc, "BatteryToggle");
		TestGame.Do(gc, "TutorialToggle");
		// Sound off mutes every AudioSource on GameControl, battery mode caps the frame rate at 30
		// and the sound icon dims to alpha 0.2.
		Assert.All(gc.GetComponents<AudioSource>(), source => Assert.Equal(0f, source.volume));
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(0.2f, GameObject.Find("sound").GetComponent<Image>().color.a);
		TestGame.Do(gc, "Language");
		TestGame.Do(gc, "French");
		// French translates the key "best" and keeps the English font. Russian yields "Best" for
		// the same key and switches to the other font.
		Assert.Equal("Record", eTranslate.Translate("best"));
		Assert.Same(gc.englishFont, eTranslate.activeFont);
		TestGame.Do(gc, "Russian");
		Assert.Equal("Best", eTranslate.Translate("best"));
		Assert.Same(gc.otherFont, eTranslate.activeFont);
		Assert.Equal("Settings", TestGame.OpenMenu());
		Application.Quit();

		// Static state is reset here, so the toggles, the frame rate and the font can only come
		// back from saved preferences.
		gc = TestGame.Relaunch();
		Assert.Equal(new[] { "off", "on", "off" }, new[] { gc.GetData("sound"), gc.GetData("battery"), gc.GetData("tutorial") });
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Same(gc.otherFont, eTranslate.activeFont);
		Assert.Empty(Host.exceptions);
	}
}

public class CharactersTests
{
	static void Drag(Inventory inventory, float pixels)
	{
		// The drag starts at a fixed screen point and moves only horizontally by the given number
		// of pixels.
		PointerEventData pointer = new PointerEventData { position = new Vector2(540, 960) };
		inventory.OnBeginDrag(pointer);
		pointer.position += new Vector2(pixels, 0);
		inventory.OnDrag(pointer);
		// OnDrag is called on both sides of one engine step so the carousel sees the motion across
		// a frame. The 2 s run lets it settle on a slot.
		Host.Step();
		inventory.OnDrag(pointer);
		inventory.OnEndDrag(pointer);
		Host.Run(2f);
	}

	[Fact]
	public void CarouselSelectsAndBuysCharacters()
	{
		GameControl gc = TestGame.Launch();
		gc.AddClam(91);
		TestGame.Do(gc, "Inventory");
		Host.Run(1f);
		Inventory inventory = Object.FindObjectOfType<Inventory>();
		Transform diver = inventory.iconParent.Find("Diver");
		float angle = diver.localEulerAngles.y;
		Host.Step();
		Assert.Equal(new[] { "Diver", "play" }, new[] { inventory.itemName.text, inventory.buyButtonImage.sprite.name });
		// One step after opening, the selected icon has turned further and grown past 3.9 in
		// scale.
		Assert.True(diver.localEulerAngles.y > angle && diver.localScale.x > 3.9f);

		Drag(inventory, -400);
		// A 400 px drag to the left moves one slot, leaving iconParent near x -2.
		Assert.Equal(-2f, inventory.iconParent.localPosition.x, 1);
		Assert.Equal(new[] { "Shark", "$0.99" }, new[] { inventory.itemName.text, inventory.buyButtonText.text });
		inventory.Buy(true);
		Host.Step();
		// Buying Shark spends all 100 clams (9 at launch plus 91) and makes it the current theme,
		// index 1.
		Assert.Equal(new[] { 0, 1 }, new[] { gc.clams, gc.themeID });
		Assert.True(inventory.starBurst.activeSelf && inventory.buyButtonImage.sprite.name == "play");
		TestGame.Do(gc, "Reward");
		Assert.Equal("SharkIcon(Clone)", Object.FindObjectOfType<RewardIcon>().transform.GetChild(0).name);
		TestGame.Do(gc, "Inventory");
		Host.Step();

		// A 760 px drag moves two slots, from Shark to the egg character, whose message counts the
		// eggs found.
		Drag(inventory, -760);
		Assert.Equal("Find 2 eggs", inventory.adMessage.text);
		gc.AddSpecial("eggs");
		gc.BroadcastMessage("UpdateBuyButton");
		Assert.Equal("Found 1/2 eggs", inventory.adMessage.text);
		Drag(inventory, -400);
		Assert.Equal("Score 100 in one dive to unlock", inventory.adMessage.text);
		Drag(inventory, 400);
		Drag(inventory, 400);
		// Two drags right reach the third character, and with no clams left, buying it opens the
		// Shop instead.
		inventory.Buy(true);
		Assert.Equal("Shop", TestGame.OpenMenu());

		TestGame.Do(gc, "Inventory");
		Host.Step();
		// Inventory reopens on Shark, so one drag right reaches Diver. Buying an owned character
		// plays it, returning to Title with the Diver player spawned.
		Drag(inventory, 400);
		inventory.Buy(true);
		Host.Run(1.5f);
		Assert.Equal(new[] { "Title", "DiverPlayer(Clone)" }, new[] { TestGame.OpenMenu(), GameObject.Find("DiverPlayer(Clone)").name });
		Assert.Empty(Host.exceptions);
	}
}

public class CheatsTests
{
	[Fact]
	public void CheatMenuTogglesClearsAndGrants()
	{
		GameControl gc = TestGame.Launch();
		Input.SetKey("c", true);
		TestGame.Do(gc, "MoreGames");
		Input.SetKey("c", false);
		Assert.Equal("Cheat", TestGame.OpenMenu());
		// Clearing the label shows that nothing is drawn on a step while the overlay is off.
		GUI.lastLabel = null;
		Host.Step();
		Assert.Null(GUI.lastLabel);
		TestGame.Do(gc, "CheatToggle");
		// Turned on, the overlay labels the frame rate with frames per second and milliseconds per
		// frame.
		Assert.Equal("60.0 fps (16.7 ms)", GUI.lastLabel);
		TestGame.Do(gc, "CheatCoins");
		TestGame.Do(gc, "CheatClams");
		TestGame.Do(gc, "CheatFreebie");
		Text[] labels = GameObject.Find("Cheat").GetComponentsInChildren<Text>();
		Assert.Equal(new[] { "Cheats ON", "Freebies: 1" }, new[] { labels[0].text, labels[1].text });
		// CheatCoins gives 100 coins, and CheatClams adds 100 clams to the 9 held at launch.
		Assert.Equal(new[] { 100, 109 }, new[] { gc.coins, gc.clams });

		gc.ThemeBuy(2, true);
		gc.bestScore = 40;
		TestGame.Do(gc, "CheatReward");
		// CheatReward makes the bonus timer read 0:00. CheatClear then resets it to 6:00, zeroes
		// the freebie count and relocks every character but the first.
		Assert.Equal("0:00", eBonusTimer.MinutesToGo());
		TestGame.Do(gc, "CheatClear");
		Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { gc.coins, gc.clams, gc.bestScore, gc.themeID });
		Assert.Equal(new[] { "unlocked", "locked", "locked" }, new[] { gc.themes[0].status, gc.themes[1].status, gc.themes[2].status });
		Assert.Equal(new[] { "6:00", "0" }, new[] { eBonusTimer.MinutesToGo(), "" + PlayerPrefs.GetInt("freebieCount") });
		Assert.Empty(Host.exceptions);
	}
}

public class PlayGamesClientTests
{
	[Fact]
	public void FactoryGivesTheEditorOrTheDeviceClient()
	{
		GameControl gc = TestGame.Launch();
		Assert.IsType<GooglePlayGames.BasicApi.DummyClient>(eSocial.client);
		// Outside the editor the factory returns the native client, which reports being logged in.
		Application.isEditor = false;
		eSocial.Initialize("diverdash", gc.version);
		Assert.IsType<GooglePlayGames.Native.NativeClient>(eSocial.client);
		Assert.True(eSocial.LoggedIn());
		// The version key is the version string with its dots removed, left-padded with zeros to
		// five characters.
		Assert.Equal(GooglePlayGames.PluginVersion.VersionKey, GooglePlayGames.PluginVersion.VersionString.Replace(".", "").PadLeft(5, '0'));
	}
}
