/*
 * Runs the game loop, the menus' data and the saved progress of a scrolling dash game from one
 * object that stays alive across scene loads. Awake loads counters and settings from PlayerPrefs
 * and wires store, ad, quest and replay callbacks, and Start loads the Main scene. Each load then
 * spawns the chosen theme's player and background and rebuilds the coin, special and obstacle
 * pools. Update turns held input into scroll speed and drops obstacles, which drive score, coins
 * and speed-up. GameOver saves bests and reports progress, and the Reward and Theme methods grant
 * currency or unlock characters and then broadcast "DoAction" messages so UI listeners switch
 * screens.
 */
using UnityEngine;

using System.Collections.Generic;

public class GameControl : MonoBehaviour
{
	/// <summary>
	/// Compared only in Update: in "easy" mode the vertical scroll is zeroed while the button is
	/// not held, so nothing drops unless the player dashes.
	/// </summary>
	public string mode = "easy";

	public Font englishFont;
	public Font otherFont;

	public AudioClip scoreSound;
	public AudioClip rewardSound;
	public AudioClip clamSound;

	public AudioClip[] specialStartSounds;


	public int showItem;

	public AudioClip[] sound100;

	public Theme[] themes;

	public string version = "0.1";

	public Transform coinPrefab;
	public Transform[] specials;

	public string dashWord = "Dash";

	public Color buttonBackground = new Color(0.2f, 0.2f, 0.2f, 1f);
	public Color buttonForeground = Color.white;

	public Color wipeColor = new Color(0.37f, 0.62f, 1f, 1f);

	/// <summary>
	/// Vertical distance scrolled between two obstacle drops; Update spawns an obstacle each time
	/// the accumulated drop reaches this value.
	/// </summary>
	public float spacing = 6f;
	/// <summary>
	/// Spawn height for obstacles; coins and specials spawn half a spacing above it, so 15 + 6 *
	/// 0.5 = 18 with the defaults.
	/// </summary>
	public int startY = 15;

	/// <summary>
	/// Game phase string read by almost every method; seen values are "preloading", "title",
	/// "demo", "tutorial", "playing" and "gameover".
	/// </summary>
	[HideInInspector]
	public string state = "title";

	/// <summary>
	/// Speed factor a run starts at; TimeIncr then adds small steps to timeMultiplier per obstacle
	/// outside the tutorial.
	/// </summary>
	public float startTimeMultiplier = 0.75f;
	[HideInInspector]
	public float timeMultiplier = 1f;

	[HideInInspector]
	public Transform playerPrefab;
	[HideInInspector]
	public Transform obstaclePrefab;
	[HideInInspector]
	public Transform obstacle2Prefab;
	[HideInInspector]
	public Transform backgroundPrefab;
	[HideInInspector]
	public Vector3 scrollVector;

	/// <summary>
	/// Pooled objects created in InitGame and toggled with SetActive instead of being created and
	/// destroyed during play.
	/// </summary>
	private GameObject[] coinGOs;
	private GameObject[] specialGOs;
	private GameObject[] obstacles;
	private GameObject[] obstacles2;
	private Vector3 baseScrollVector;

	/// <summary>
	/// Scroll accumulated since the last obstacle; reset to zero by AddObstacle.
	/// </summary>
	private float lastDropY;
	/// <summary>
	/// Set by GameQuickStart before reloading the scene so HideAndReady starts a run without
	/// stopping at the title.
	/// </summary>
	private bool quickStart;

	[HideInInspector]
	public string message = string.Empty;
	/// <summary>
	/// Coin pool size; the obstacle pool is twice this, split into one half per obstacle prefab.
	/// </summary>
	private int poolSize = 4;
	/// <summary>
	/// Flipped between 1 and -1 by AddScore whenever the score lands on a multiple of 10, for
	/// example 8 + 2 = 10.
	/// </summary>
	[HideInInspector]
	public int direction = 1;
	[HideInInspector]
	public int score;
	[HideInInspector]
	public int bestScore;
	private int obstacleCount;
	[HideInInspector]
	public int coins;
	[HideInInspector]
	public int clams;
	private int keys;
	/// <summary>
	/// Multiplier for the next AddScore; it rises by one per scored point while dashing and drops
	/// back to 1 when the button is released or TutorialDash runs.
	/// </summary>
	private int keyDownBonus = 1;
	/// <summary>
	/// Grows with held time in Update, clamped to 1..2.5, and scales the dash speed.
	/// </summary>
	[HideInInspector]
	public float accelerator = 1f;
	/// <summary>
	/// Score at which the next coin appears; Update advances it to the next value ending in 8.
	/// </summary>
	private int nextCoinScore = 8;
	[HideInInspector]
	public string title;

	private AudioSource music;
	[HideInInspector]
	public int themeID;
	[HideInInspector]
	public string feature = string.Empty;
	private bool soundOn = true;
	[HideInInspector]
	public delegate void UpdateUIListener();
	[HideInInspector]
	public UpdateUIListener updateUIListener;
	[HideInInspector]
	public delegate void DashListener(bool dashing);
	[HideInInspector]
	public DashListener dashListener;
	[HideInInspector]
	public string reward; 
	[HideInInspector]
	public string rewardTheme = string.Empty;

	[HideInInspector]
	public int rewardAmount;

	private AudioClip[] startSounds;
	private AudioClip[] randomSounds;

	[HideInInspector]
	public bool cheatsOn;
	public bool tutorial = true;
	[HideInInspector]
	public bool dashing;

	/// <summary>
	/// One past the index of the last non-hidden theme, set by ThemeLoad; random unlocks and upsell
	/// picks stay below it.
	/// </summary>
	private int maxRandom;
	private bool unlocked100;
	[HideInInspector]
	public bool adsOn = true;
	[HideInInspector]
	public bool coinDoubler;
	[HideInInspector]
	public bool coinDoublerUnlocked;

	private string restoreMessage = string.Empty;

	private Dictionary<string, int> allFriendScores;
	private Dictionary<string, int> friendScores;
	public int friendBonus = 50;
	private List<int> keyDownBonusHistory;

	private bool debug = false;
	private string collectMessage = string.Empty;
	private bool batteryConserved = false;

	/// <summary>
	/// Collected count per special name, loaded from and saved to "special" + name keys in
	/// PlayerPrefs.
	/// </summary>
	private Dictionary<string, int> specialCount;
	public int specialsRequired = 2;
	/// <summary>
	/// Gates special spawns; cleared by each special roll in ShowCoin and set again by GameStart or
	/// by SpecialReady ten seconds after a successful roll.
	/// </summary>
	private bool specialReady = true;
	[HideInInspector]
	public int videoDoublerMinutes = 5;

	private int startCoins = 0;
	private int unlockedThemes;
	private int aggregateScore = 0;
	private bool themeBest = false;
	private int scoreThemeID = 0;

	[HideInInspector]
	public bool showUpsell = false;
	private int lastPosX;
	private int tutorialCount = 0;
	private GameObject lastObj;
	public int upsellID = 0;
	private string tutorialHint = string.Empty;
	/// <summary>
	/// Counts consecutive runs scoring zero; GameOver switches the tutorial back on after more than
	/// five.
	/// </summary>
	private int lowScoreCounter = 0;
	/// <summary>
	/// Menu name broadcast one second after GameStart by ShowGameMenu.
	/// </summary>
	private string gameMenu = "Main";


	/// <summary>
	/// Adds one to the named special's count, builds a message such as "1/2 " plus the translated
	/// name with the default of two required, notifies the UI and saves every special's count.
	/// </summary>
	public void AddSpecial(string whichVar)
	{
		if (specialCount.ContainsKey(whichVar))
		{
			specialCount[whichVar]++;
		}
		else
		{
			specialCount[whichVar] = 1;
		}
		collectMessage = string.Empty + specialCount[whichVar] + "/" + specialsRequired + " " + eTranslate.Translate(whichVar);
		if (updateUIListener != null)
		{
			updateUIListener();
		}
		SetSpecialCount();
	}

	/// <summary>
	/// Rebuilds the dictionary with one entry per special prefab name; a missing PlayerPrefs key
	/// reads as 0.
	/// </summary>
	private void GetSpecialCount()
	{
		specialCount = new Dictionary<string, int>();
		foreach (Transform special in specials)
		{
			specialCount[special.name] = PlayerPrefs.GetInt("special" + special.name);
		}
	}

	/// <summary>
	/// Writes only the names found in the specials array, so counts under other keys stay in
	/// memory.
	/// </summary>
	private void SetSpecialCount()
	{
		foreach (Transform special in specials)
		{
			PlayerPrefs.SetInt("special" + special.name, specialCount[special.name]);
		}
	}

	/// <summary>
	/// Checks whether any special reached specialsRequired and, for "eggs", resets that count and
	/// unlocks the "Bunny" theme; returns true only when the reward menu was shown, so GameOverMenu
	/// skips its own menu.
	/// </summary>
	private bool UnlockedSpecial()
	{
		string collected = string.Empty;
		foreach (KeyValuePair<string, int> special in specialCount)
		{
			if (special.Value >= specialsRequired)
			{
				collected = special.Key;
				break;
			}
		}
		if (collected == string.Empty)
		{
			return false;
		}
		string themeName = string.Empty;
		// Only the "eggs" special maps to a theme; any other full count leaves the method
		// returning false with its count untouched.
		if (collected == "eggs")
		{
			themeName = "Bunny";
		}
		if (themeName == string.Empty)
		{
			return false;
		}
		int specialThemeID = ThemeGetOrder(themeName);
		// Index 0 is the always-unlocked starting theme and is never granted this way.
		if (specialThemeID == 0)
		{
			return false;
		}
		specialCount[collected] = 0;
		SetSpecialCount();
		// The saved unlock count decides whether the menu shows: counts 0, 4, 5, 9, 10 and so on
		// show it, so the first, fifth, sixth, tenth and eleventh unlocks appear. ThemeUnlock
		// itself increments and saves the count.
		int unlockCount = PlayerPrefs.GetInt("theme_" + themes[specialThemeID].id);
		bool showMenu = false;
		if (unlockCount % 5 == 0)
		{
			showMenu = true;
		}
		unlockCount++;
		if (unlockCount > 1 && unlockCount % 5 == 0)
		{
			showMenu = true;
		}
		if (showMenu)
		{
			ThemeUnlock(specialThemeID, true);
			return true;
		}
		ThemeUnlock(specialThemeID, false);
		return false;
	}

	/// <summary>
	/// Notifies the dash listener; callers invoke this only when the dashing flag actually changed.
	/// </summary>
	private void DashingChanged()
	{
		if (dashListener != null)
		{
			dashListener(dashing);
		}
	}

	/// <summary>
	/// Turns off ads for good: the flag, its saved value and the banner.
	/// </summary>
	private void AdsDisable()
	{
		adsOn = false;
		PlayerPrefs.SetInt("adsOn", 0);
		eAds.BannerShow(false);
	}

	private void UpdateQuests()
	{
		eQuests.UpdateQuests();
	}

	/// <summary>
	/// Marks this object to survive scene loads, then loads settings and currencies with their
	/// first-run defaults (9 clams, ads, sound and tutorial on), sets the frame rate, creates the
	/// music source and starts the helper services and repeating timers.
	/// </summary>
	private void Awake()
	{
		DontDestroyOnLoad(this);
		useGUILayout = false;
		bestScore = PlayerPrefs.GetInt("bestScore");
		// Quests refresh every 600 seconds and play time is counted every 60 seconds via
		// AnotherMinutePlayed.
		InvokeRepeating("UpdateQuests", 600f, 600f);
		eTimer.Initialize();
		eGift.Initialize();
		eNotifications.Initialize(new Color(0.5f, 0.5f, 0.8f), "Star");
		ImmersiveMode.AddCurrentActivity();
		coins = PlayerPrefs.GetInt("coins");
		clams = PlayerPrefs.GetInt("clams", 9);
		keys = PlayerPrefs.GetInt("keys");
		adsOn = (PlayerPrefs.GetInt("adsOn", 1) == 1);
		soundOn = (PlayerPrefs.GetInt("soundOn", 1) == 1);
		coinDoublerUnlocked = (PlayerPrefs.GetInt("coinDoubler") == 1);
		coinDoubler = coinDoublerUnlocked;
		tutorial = (PlayerPrefs.GetInt("tutorial", 1) == 1);
		batteryConserved = (PlayerPrefs.GetInt("batteryConserved") == 1);
		if (batteryConserved)
		{
			Application.targetFrameRate = 30;
		}
		else
		{
			Application.targetFrameRate = 60;
		}
		GetSpecialCount();
		// A second AudioSource is added for looping music; the component fetched with GetComponent
		// plays the one-shot effects.
		music = gameObject.AddComponent<AudioSource>();
		music.volume = ((!soundOn) ? 0 : 255);
		GetComponent<AudioSource>().volume = ((!soundOn) ? 0 : 255);
		// Themes must load before the store product list below, which reads each theme's store id.
		ThemeLoad();
		eTracker.Initialize();
		InvokeRepeating("AnotherMinutePlayed", 60f, 60f);
		eQuests.onClaimed += QuestClaimed;
		eReplay.Initialize();
		eReplay.onRecordingStartedEvent += RefreshUI;
		eTranslate.Initialize(englishFont, otherFont);
		eRating.Initialize(version, "https://play.google.com/store/apps/details?id=com.elvonia.Dive");
		eSocial.Initialize("diverdash", version);
		eAds.Initialize();
		eAds.onVideoSuccess += onVideoSuccess;
		eAds.onVideoFailed += onVideoFailed;
		// Builds two parallel lists: six consumable currency packs, the non-consumable coin
		// doubler, then one non-consumable product per theme.
		List<string> productIDs = new List<string>();
		List<bool> consumable = new List<bool>();
		productIDs.Add("com.elvonia.dive.coins1");
		consumable.Add(true);
		productIDs.Add("com.elvonia.dive.coins2");
		consumable.Add(true);
		productIDs.Add("com.elvonia.dive.coins3");
		consumable.Add(true);
		productIDs.Add("com.elvonia.dive.clams1");
		consumable.Add(true);
		productIDs.Add("com.elvonia.dive.clams2");
		consumable.Add(true);
		productIDs.Add("com.elvonia.dive.clams3");
		consumable.Add(true);
		productIDs.Add("com.elvonia.Dive.CoinDoubler");
		consumable.Add(false);
		for (int i = 0; i < themes.Length; i++)
		{
			productIDs.Add("com.elvonia.Dive." + themes[i].storeKitID);
			consumable.Add(false);
		}
		eIAP.Initialize(productIDs.ToArray(), consumable.ToArray());
		eIAP.onStoreSuccess += onStoreSuccess;
		eIAP.onStoreFailed += onStoreFailed;
		eIAP.onStoreRestore += onStoreRestore;
		eBonusTimer.Initialize();
		allFriendScores = new Dictionary<string, int>();
		// Friend scores start as a copy of an empty dictionary, so FriendCoinCheck returns at once
		// until entries are added.
		friendScores = new Dictionary<string, int>(allFriendScores);
		ePromo.Initialize("dive", "android");
		eSpecial.Initialize("dive");
	}

	/// <summary>
	/// Handles a finished purchase, or a cheat purchase from StoreBuy, by the part of the id after
	/// the last dot. Any purchase then disables ads.
	/// </summary>
	private void onStoreSuccess(string buyStoreID)
	{
		Debug.Log("GAMECONTROL: eIAP purchase success: " + buyStoreID);
		eAnalytics.ItemAcquiredPurchased(buyStoreID);
		// For example, an id ending in ".coins2" yields "coins2" and grants 10000 coins through
		// the quest reward path, which doubles them when the doubler is on.
		string[] idParts = buyStoreID.Split('.');
		string productName = idParts[idParts.Length - 1];
		switch (productName)
		{
		case "coindoubler":
			coinDoubler = true;
			coinDoublerUnlocked = true;
			PlayerPrefs.SetInt("coinDoubler", 1);
			reward = "videoDoubler";
			Reward();
			break;
		case "coins1":
			ClaimReward(2000);
			break;
		case "coins2":
			ClaimReward(10000);
			break;
		case "coins3":
			ClaimReward(40000);
			break;
		case "clams1":
			ClaimClams(200);
			break;
		case "clams2":
			ClaimClams(1000);
			break;
		case "clams3":
			ClaimClams(4000);
			break;
		default:
		{
			// Any name that is not a currency pack is taken as a theme store id.
			int boughtThemeID = ThemeGetStoreOrder(productName);
			ThemeUnlock(boughtThemeID, true);
			// The 500 coins and 50 clams are granted only while ads are still on, meaning on the
			// first purchase, since AdsDisable runs right after.
			if (adsOn)
			{
				AddCoin(500);
				AddClam(50);
			}
			break;
		}
		}
		AdsDisable();
		RefreshUI();
	}

	private void onStoreFailed(string buyStoreID)
	{
		if (debug)
		{
			Debug.Log("GAMECONTROL: eIAP purchase failed: " + buyStoreID);
		}
	}

	/// <summary>
	/// Re-grants a restored non-consumable without a reward menu, showing the "restored" message
	/// only if it was not already owned. Ads are disabled on any restore.
	/// </summary>
	private void onStoreRestore(string restoreID)
	{
		if (debug)
		{
			Debug.Log("GAMECONTROL: eIAP restore: " + restoreID);
		}
		string[] idParts = restoreID.Split('.');
		string productName = idParts[idParts.Length - 1];
		switch (productName)
		{
		case "coindoubler":
			if (!coinDoublerUnlocked)
			{
				coinDoubler = true;
				coinDoublerUnlocked = true;
				PlayerPrefs.SetInt("coinDoubler", 1);
				if (rewardSound)
				{
					SoundPlay(rewardSound);
				}
				restoreMessage = eTranslate.Translate("restored");
			}
			break;
		default:
		{
			int restoredThemeID = ThemeGetStoreOrder(productName);
			if (themes[restoredThemeID].status == "locked")
			{
				ThemeUnlock(restoredThemeID, false);
				restoreMessage = eTranslate.Translate("restored");
			}
			break;
		}
		}
		AdsDisable();
		RefreshUI();
	}

	private void onVideoSuccess()
	{
		Reward();
	}

	private void onVideoFailed()
	{
		if (debug)
		{
			Debug.Log("Video failed");
		}
	}

	public void CheatToggle()
	{
		cheatsOn = !cheatsOn;
		RefreshUI();
	}

	public void StoreRestore()
	{
		eIAP.Restore();
	}

	/// <summary>
	/// With cheats on, the store is skipped and the success handler runs directly with the given
	/// id.
	/// </summary>
	public void StoreBuy(string productID, bool consumable)
	{
		if (cheatsOn)
		{
			onStoreSuccess(productID);
		}
		else
		{
			eIAP.Buy(productID);
		}
	}

	/// <summary>
	/// Conserving battery halves the target frame rate from 60 to 30 and saves the choice.
	/// </summary>
	public void BatteryToggle()
	{
		batteryConserved = !batteryConserved;
		PlayerPrefs.SetInt("batteryConserved", (!batteryConserved) ? 0 : 1);
		if (batteryConserved)
		{
			Application.targetFrameRate = 30;
		}
		else
		{
			Application.targetFrameRate = 60;
		}
		RefreshUI();
	}

	public void TutorialToggle()
	{
		tutorial = !tutorial;
		PlayerPrefs.SetInt("tutorial", (!tutorial) ? 0 : 1);
		RefreshUI();
	}

	/// <summary>
	/// Saves the new setting, sets both audio sources' volume and plays a sound as feedback.
	/// </summary>
	public void SoundToggle()
	{
		soundOn = !soundOn;
		PlayerPrefs.SetInt("soundOn", (!soundOn) ? 0 : 1);
		music.volume = ((!soundOn) ? 0 : 255);
		GetComponent<AudioSource>().volume = ((!soundOn) ? 0 : 255);
		SoundPlay(scoreSound);
		RefreshUI();
	}

	/// <summary>
	/// Wipes all saved data and resets the in-memory state to a first-run state; only theme 0 stays
	/// unlocked.
	/// </summary>
	public void CheatClearAll()
	{
		PlayerPrefs.DeleteAll();
		for (int i = 0; i < themes.Length; i++)
		{
			themes[i].status = "locked";
			if (i == 0)
			{
				themes[i].status = "unlocked";
			}
		}
		themeID = 0;
		eBonusTimer.ClearAll();
		eGift.ClearAll();
		coins = 0;
		clams = 0;
		keys = 0;
		score = 0;
		bestScore = 0;
		coinDoubler = false;
		adsOn = true;
		RefreshUI();
	}

	private void Start()
	{
		Application.LoadLevel("Main");
	}

	/// <summary>
	/// The first random unlock is always theme 1. After that it is a random index from 2, or from 0
	/// once more than two freebies were opened, up to maxRandom; the drawn theme may already be
	/// unlocked, which ThemeUnlock counts as a repeat.
	/// </summary>
	private void ThemeUnlockRandom()
	{
		int newThemeID = 1;
		if (themes[newThemeID].status != "locked")
		{
			int min = 2;
			int freebieCount = PlayerPrefs.GetInt("freebieCount");
			if (freebieCount > 2)
			{
				min = 0;
			}
			newThemeID = Random.Range(min, maxRandom);
		}
		ThemeUnlock(newThemeID, true);
		eAnalytics.ItemAcquiredEarned(themes[newThemeID].id);
	}

	/// <summary>
	/// Marks the theme unlocked and bumps its saved unlock count; the first unlock fires a quest
	/// event and repeats give one clam instead. With showMenu it also selects the theme, sets the
	/// reward fields and opens the inventory with a sound.
	/// </summary>
	private void ThemeUnlock(int newThemeID, bool showMenu)
	{
		themes[newThemeID].status = "unlocked";
		int unlockCount = PlayerPrefs.GetInt("theme_" + themes[newThemeID].id);
		unlockCount++;
		if (unlockCount == 1)
		{
			eQuests.IncrementEvent("EVENT_ID_CHARACTER_UNLOCKED", 1);
		}
		else
		{
			AddClam(1);
		}
		PlayerPrefs.SetInt("theme_" + themes[newThemeID].id, unlockCount);
		if (showMenu)
		{
			ThemeSwitch(newThemeID, false);
			reward = "theme";
			rewardTheme = themes[newThemeID].id;
			gameObject.BroadcastMessage("DoAction", "Inventory", SendMessageOptions.DontRequireReceiver);
			gameObject.BroadcastMessage("UpdateBuyButton", SendMessageOptions.DontRequireReceiver);
			if (unlockCount == 1)
			{
				if (rewardSound)
				{
					SoundPlay(rewardSound);
				}
			}
			else if (clamSound)
			{
				SoundPlay(clamSound);
			}
			// Also plays the theme's first start sound, if it has one, on top of the reward or
			// clam sound.
			if (themes[newThemeID].startSounds.Length > 0)
			{
				AudioClip audioClip = themes[newThemeID].startSounds[0];
				if (audioClip)
				{
					SoundPlay(audioClip);
				}
			}
		}
		UpdateThemeCount();
	}

	/// <summary>
	/// An unlock with clams costs 100 and requires useClams; otherwise the shop menu opens and
	/// nothing is unlocked.
	/// </summary>
	public void ThemeBuy(int newThemeID, bool useClams)
	{
		if (useClams && clams >= 100)
		{
			AddClam(-100);
			ThemeUnlock(newThemeID, true);
		}
		else
		{
			gameObject.BroadcastMessage("DoAction", "Shop", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Restores the selected theme and each theme's lock status: a saved unlock count above zero
	/// means unlocked, otherwise an older string key is read with "locked" as default. Theme 0 is
	/// forced unlocked and saved as unlocked once.
	/// </summary>
	private void ThemeLoad()
	{
		string savedThemeID = PlayerPrefs.GetString("themeID", themes[0].id);
		themeID = ThemeGetOrder(savedThemeID);
		unlockedThemes = 0;
		string storeKitIDs = string.Empty;
		for (int i = 0; i < themes.Length; i++)
		{
			int unlockCount = PlayerPrefs.GetInt("theme_" + themes[i].id);
			if (unlockCount == 0)
			{
				themes[i].status = PlayerPrefs.GetString("theme_" + themes[i].id, "locked");
			}
			else
			{
				themes[i].status = "unlocked";
				unlockedThemes++;
			}
			if (!themes[i].hidden)
			{
				maxRandom = i + 1;
			}
			if (i == 0)
			{
				themes[i].status = "unlocked";
				if (unlockCount == 0)
				{
					unlockedThemes++;
					PlayerPrefs.SetInt("theme_" + themes[i].id, 1);
				}
			}
			storeKitIDs = storeKitIDs + "\n" + themes[i].storeKitID;
		}
	}

	/// <summary>
	/// Case-insensitive match on theme id, returning its index; when nothing matches the result
	/// equals the number of themes.
	/// </summary>
	public int ThemeGetOrder(string themeName)
	{
		int order = 0;
		foreach (Theme theme in themes)
		{
			if (themeName.ToLower() == theme.id.ToLower())
			{
				break;
			}
			order++;
		}
		return order;
	}

	/// <summary>
	/// Lowercases the id and keeps only the part after the last dot, so "x.y.Pirate" and "pirate"
	/// both match a store id of "Pirate".
	/// </summary>
	private int ThemeGetStoreOrder(string storeID)
	{
		int order = 0;
		storeID = storeID.ToLower();
		string[] idParts = storeID.Split('.');
		if (idParts.Length > 1)
		{
			storeID = idParts[idParts.Length - 1];
		}
		foreach (Theme theme in themes)
		{
			if (storeID == theme.storeKitID.ToLower())
			{
				break;
			}
			order++;
		}
		Debug.Log("StoreID: " + storeID + " , themeID: " + order);
		return order;
	}

	/// <summary>
	/// Exact, case-sensitive id match; returns null if no theme has that id.
	/// </summary>
	public Theme ThemeGetTheme(string themeName)
	{
		Theme result = null;
		foreach (Theme theme in themes)
		{
			if (themeName == theme.id)
			{
				result = theme;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Saves the theme by id, not index; with restart the listeners receive "Restart".
	/// </summary>
	public void ThemeSwitch(int newThemeID, bool restart)
	{
		themeID = newThemeID;
		PlayerPrefs.SetString("themeID", themes[themeID].id);
		if (restart)
		{
			gameObject.BroadcastMessage("DoAction", "Restart", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Runs after every scene load: spawns the current theme's player and background, randomly
	/// swaps which obstacle prefab fills each pool half, copies the theme's colors and sounds, then
	/// rebuilds the pools.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		Theme theme = themes[themeID];
		playerPrefab = theme.player;
		Transform spawned = (Transform)Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
		spawned.position = Vector3.zero;
		backgroundPrefab = theme.background;
		spawned = (Transform)Instantiate(backgroundPrefab, Vector3.zero, Quaternion.identity);
		spawned.position = Vector3.zero;
		if (Random.Range(0, 2) == 1)
		{
			obstaclePrefab = theme.obstacle;
			obstacle2Prefab = theme.obstacle2;
		}
		else
		{
			obstaclePrefab = theme.obstacle2;
			obstacle2Prefab = theme.obstacle;
		}
		buttonBackground = theme.buttonBackground;
		buttonForeground = theme.buttonForeground;
		wipeColor = theme.wipeColor;
		startSounds = theme.startSounds;
		randomSounds = theme.randomSounds;
		InitGame();
	}

	/// <summary>
	/// Speeds the game up after each obstacle in a real run. The step is 0.5 / (obstacles + 1)
	/// clamped to 0.001..0.01, so it is 0.01 up to 49 obstacles, 0.005 at 99 and 0.001 from 499 on.
	/// </summary>
	private void TimeIncr()
	{
		if (state != "playing")
		{
			return;
		}
		if (tutorial)
		{
			return;
		}
		float increment = Mathf.Clamp(0.5f / (obstacleCount + 1), 0.001f, 0.01f);
		timeMultiplier += increment;
	}

	/// <summary>
	/// Resets run state and creates the pools: poolSize coins, one copy of each special and twice
	/// poolSize obstacles, the first half from obstaclePrefab. They are placed above the view and
	/// hidden 0.1 seconds later by HideAndReady.
	/// </summary>
	private void InitGame()
	{
		state = "preloading";
		scrollVector = new Vector3(0f, 0f, 0f);
		baseScrollVector = scrollVector;
		direction = 1;
		nextCoinScore = 8;
		timeMultiplier = startTimeMultiplier;
		unlocked100 = false;
		rewardTheme = string.Empty;
		restoreMessage = string.Empty;
		score = 0;
		AddScore(0);
		obstacleCount = 0;
		keyDownBonus = 1;
		coinGOs = new GameObject[poolSize];
		for (int i = 0; i < coinGOs.Length; i++)
		{
			Transform coin = (Transform)Instantiate(coinPrefab, new Vector3(0f, 8f, 0f), Quaternion.identity);
			if (coin)
			{
				coin.name = "Coin" + i;
				coinGOs[i] = coin.gameObject;
			}
		}
		specialGOs = new GameObject[specials.Length];
		// Clones keep their prefab name so ShowCoin can look up their collected count by that
		// name.
		for (int j = 0; j < specialGOs.Length; j++)
		{
			Transform special = (Transform)Instantiate(specials[j], new Vector3(0f, 8f, 0f), Quaternion.identity);
			if (special)
			{
				special.name = specials[j].name;
				specialGOs[j] = special.gameObject;
			}
		}
		obstacles = new GameObject[poolSize * 2];
		for (int k = 0; k < obstacles.Length; k++)
		{
			Transform obstacle;
			if (k < poolSize)
			{
				obstacle = (Transform)Instantiate(obstaclePrefab, new Vector3(0f, 10f, 0f), Quaternion.identity);
			}
			else
			{
				obstacle = (Transform)Instantiate(obstacle2Prefab, new Vector3(0f, 10f, 0f), Quaternion.identity);
			}
			if (obstacle)
			{
				obstacle.name = "OBJ" + k;
				obstacles[k] = obstacle.gameObject;
			}
		}
		Invoke("HideAndReady", 0.1f);
		RefreshUI();
		if (specialStartSounds.Length > 0)
		{
			SoundPlay(specialStartSounds[Random.Range(0, specialStartSounds.Length)]);
		}
	}

	/// <summary>
	/// Starts the scroll at -4 per second, deactivates every pooled object and enters the title
	/// state. The demo begins after three seconds unless a run starts first.
	/// </summary>
	private void HideAndReady()
	{
		scrollVector = new Vector3(0f, -4f, 0f);
		baseScrollVector = scrollVector;
		for (int i = 0; i < coinGOs.Length; i++)
		{
			coinGOs[i].SetActive(false);
		}
		for (int j = 0; j < specialGOs.Length; j++)
		{
			specialGOs[j].SetActive(false);
		}
		for (int k = 0; k < obstacles.Length; k++)
		{
			obstacles[k].SetActive(false);
		}
		state = "title";
		if (quickStart)
		{
			quickStart = false;
			gameObject.BroadcastMessage("DoAction", "Start", SendMessageOptions.DontRequireReceiver);
		}
		Invoke("StartDemo", 3f);
	}

	private void StartDemo()
	{
		if (state != "playing")
		{
			state = "demo";
		}
	}

	/// <summary>
	/// Adds howMuch times the current bonus and then raises the bonus, so while dashing successive
	/// points are worth 1, 2, 3 and so on. Nothing changes outside the "playing" state.
	/// </summary>
	public void AddScore(int howMuch)
	{
		if (state != "playing")
		{
			return;
		}
		score += howMuch * keyDownBonus;
		keyDownBonus++;
		if (score % 10 == 0)
		{
			direction *= -1;
		}
		// The sound uses the bonus after its increment; pitch is 1 + (bonus - 3) * 0.5 clamped to
		// 1..3, so a bonus of 4 plays at 1.5. SoundPlay resets pitch to 1, which is why pitch is
		// set after it.
		if (scoreSound && howMuch * keyDownBonus > 2)
		{
			SoundPlay(scoreSound);
			float pitch = Mathf.Clamp(1f + (keyDownBonus - 3) * 0.5f, 1f, 3f);
			GetComponent<AudioSource>().pitch = pitch;
		}
		// Reaching 100 happens once per run; the flag also makes GameOverMenu grant the
		// "Centurion" theme.
		if (score >= 100 && !unlocked100)
		{
			unlocked100 = true;
			if (sound100 != null)
			{
				SoundPlay(sound100[Random.Range(0, sound100.Length)]);
			}
			collectMessage = eTranslate.Translate("centurion") + "!";
		}
		if (updateUIListener != null)
		{
			updateUIListener();
		}
	}

	/// <summary>
	/// Spawns a coin named after the first friend whose score is at most two above the player's,
	/// then removes that friend so each name appears once per list.
	/// </summary>
	private void FriendCoinCheck()
	{
		if (friendScores.Count == 0)
		{
			return;
		}
		string friendName = string.Empty;
		foreach (KeyValuePair<string, int> friendScore in friendScores)
		{
			if (friendScore.Value <= score + 2)
			{
				friendName = friendScore.Key;
				break;
			}
		}
		if (friendName != string.Empty)
		{
			ShowCoin(friendName);
			friendScores.Remove(friendName);
		}
	}

	private void SpecialReady()
	{
		specialReady = true;
	}

	/// <summary>
	/// Places a coin or a special at x = -3 or 3: integer Random.Range(-1, 1) gives -1 or 0, and
	/// Mathf.Sign(0) is 1.
	/// </summary>
	private void ShowCoin(string theName)
	{
		float x = Mathf.Sign(Random.Range(-1, 1)) * 3f;
		bool plainCoin = true;
		int specialIndex = Random.Range(0, specialGOs.Length);
		// A special needs specialReady and a score above 15. The chance is 1 in clamp((collected +
		// 1) * 2, 3, 17): 1 in 3 with none collected, 1 in 8 with three, 1 in 17 from eight on.
		if (specialReady)
		{
			string specialName = specialGOs[specialIndex].name;
			if (specialCount.ContainsKey(specialName) && score > 15)
			{
				// The flag is cleared on every roll but only re-armed on success, so a failed roll
				// ends special spawns until the next GameStart.
				specialReady = false;
				int specialCollected = specialCount[specialName];
				if (Random.Range(0, Mathf.Clamp((specialCollected + 1) * 2, 3, 17)) == 0)
				{
					plainCoin = false;
					CancelInvoke("SpecialReady");
					Invoke("SpecialReady", 10f);
				}
			}
		}
		if (plainCoin)
		{
			CheckCoinDoubler();
			// Takes the first inactive coin; when all are active no coin appears.
			for (int i = 0; i < poolSize; i++)
			{
				if (!coinGOs[i].activeSelf)
				{
					coinGOs[i].SetActive(true);
					coinGOs[i].SendMessage("Init", new Vector3(x, startY + spacing * 0.5f, -0.45f), SendMessageOptions.DontRequireReceiver);
					coinGOs[i].SendMessage("Rename", theName, SendMessageOptions.DontRequireReceiver);
					break;
				}
			}
		}
		else if (!specialGOs[specialIndex].activeSelf)
		{
			specialGOs[specialIndex].SetActive(true);
			specialGOs[specialIndex].SendMessage("Init", new Vector3(x, startY + spacing * 0.5f, -0.45f), SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Drops one obstacle at integer x from -2 to 1; negative positions use the second pool half.
	/// In the tutorial every second obstacle repeats the previous column and its exact x.
	/// </summary>
	private void AddObstacle()
	{
		int posX = Random.Range(-2, 2);
		float alignX = 0f;
		if (tutorial)
		{
			tutorialCount++;
			if (tutorialCount % 2 == 0)
			{
				if (lastObj != null)
				{
					alignX = lastObj.transform.position.x;
				}
				posX = lastPosX;
			}
			lastPosX = posX;
		}
		int poolStart = 0;
		int poolEnd = poolSize;
		if (posX < 0)
		{
			poolStart = poolSize;
			poolEnd = poolSize * 2;
		}
		for (int i = poolStart; i < poolEnd; i++)
		{
			if (!obstacles[i].activeSelf)
			{
				obstacles[i].SetActive(true);
				obstacles[i].SendMessage("Init", new Vector3(posX, startY, -0.5f), SendMessageOptions.DontRequireReceiver);
				if (alignX != 0f)
				{
					obstacles[i].transform.position = new Vector3(alignX, obstacles[i].transform.position.y, obstacles[i].transform.position.z);
				}
				lastObj = obstacles[i];
				break;
			}
		}
		// Counts every drop, even when its pool half was full; only drops during "playing" advance
		// the count, and from the third counted one each drop tries to add a point.
		lastDropY = 0f;
		if (state == "playing")
		{
			obstacleCount++;
		}
		if (obstacleCount > 2)
		{
			AddScore(1);
		}
		TimeIncr();
	}

	/// <summary>
	/// Each currency change is saved at once and pushed to the UI listener; negative amounts spend.
	/// </summary>
	public void AddClam(int howMany)
	{
		clams += howMany;
		PlayerPrefs.SetInt("clams", clams);
		if (updateUIListener != null)
		{
			updateUIListener();
		}
	}

	public void AddCoin(int howMany)
	{
		coins += howMany;
		PlayerPrefs.SetInt("coins", coins);
		if (updateUIListener != null)
		{
			updateUIListener();
		}
	}

	public void AddKey(int howMany)
	{
		keys += howMany;
		PlayerPrefs.SetInt("keys", keys);
		if (updateUIListener != null)
		{
			updateUIListener();
		}
	}

	/// <summary>
	/// Only sets the pending reward type; the menu that opens is expected to call Reward to pay it.
	/// </summary>
	public void RewardCharacters()
	{
		reward = "freebieCharacter";
		gameObject.BroadcastMessage("DoAction", "UnlockCoins", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Pays 100 coins once, one second later, the first time the social link is opened.
	/// </summary>
	public void Twitter()
	{
		if (PlayerPrefs.GetInt("twitter") == 0)
		{
			reward = "coins";
			rewardAmount = 100;
			Invoke("Reward", 1f);
		}
		PlayerPrefs.SetInt("twitter", 1);
		Application.OpenURL("http://twitter.com/ezonecom");
	}

	public void Facebook()
	{
		if (PlayerPrefs.GetInt("facebook") == 0)
		{
			reward = "clams";
			rewardAmount = 10;
			Invoke("Reward", 1f);
		}
		PlayerPrefs.SetInt("facebook", 1);
		Application.OpenURL("http://facebook.com/ezonecom");
	}

	/// <summary>
	/// Pays the pending reward named in reward. Coin rewards are doubled when the doubler is on,
	/// the doubled value is stored back in rewardAmount for display, and each case plays a sound
	/// and opens its reward menu.
	/// </summary>
	public void Reward()
	{
		string rewardMenu = "RewardTheme";
		switch (reward)
		{
		case "coins":
			if (coinDoubler)
			{
				rewardAmount *= 2;
			}
			AddCoin(rewardAmount);
			eAnalytics.CurrencyAcquiredRewardedAd(rewardAmount, coins);
			rewardMenu = "RewardCoins";
			if (rewardSound)
			{
				SoundPlay(rewardSound);
			}
			gameObject.BroadcastMessage("DoAction", rewardMenu, SendMessageOptions.DontRequireReceiver);
			break;
		case "clams":
			AddClam(rewardAmount);
			rewardMenu = "RewardClams";
			if (clamSound)
			{
				SoundPlay(clamSound);
			}
			gameObject.BroadcastMessage("DoAction", rewardMenu, SendMessageOptions.DontRequireReceiver);
			break;
		case "freebieCharacter":
			// Integer Random.Range excludes the top, so this gives 100 to 150 coins, and 1 time in
			// 10 gives 150 to 220, before doubling.
			rewardAmount = Random.Range(10, 16) * 10;
			if (Random.Range(0, 10) == 0)
			{
				rewardAmount = Random.Range(15, 23) * 10;
			}
			if (coinDoubler)
			{
				rewardAmount *= 2;
			}
			AddCoin(rewardAmount);
			eAnalytics.CurrencyAcquiredTimed(rewardAmount, coins);
			rewardMenu = "RewardCoins";
			if (rewardSound)
			{
				SoundPlay(rewardSound);
			}
			gameObject.BroadcastMessage("DoAction", rewardMenu, SendMessageOptions.DontRequireReceiver);
			feature = string.Empty;
			break;
		case "theme":
			if (rewardSound)
			{
				SoundPlay(rewardSound);
			}
			gameObject.BroadcastMessage("DoAction", rewardMenu, SendMessageOptions.DontRequireReceiver);
			break;
		case "videoCoins":
			rewardAmount = 20;
			if (coinDoubler)
			{
				rewardAmount *= 2;
			}
			AddCoin(rewardAmount);
			eAnalytics.CurrencyAcquiredRewardedAd(rewardAmount, coins);
			rewardMenu = "RewardCoins";
			if (rewardSound)
			{
				SoundPlay(rewardSound);
			}
			gameObject.BroadcastMessage("DoAction", rewardMenu, SendMessageOptions.DontRequireReceiver);
			break;
		case "videoDoubler":
			// Starts a timed doubler of videoDoublerMinutes minutes, 300 seconds by default,
			// tracked by CheckCoinDoubler.
			coinDoubler = true;
			eTimer.StartTimer("coinDoubler", 60 * videoDoublerMinutes);
			rewardMenu = "RewardCoinDoubler";
			if (rewardSound)
			{
				SoundPlay(rewardSound);
			}
			gameObject.BroadcastMessage("DoAction", rewardMenu, SendMessageOptions.DontRequireReceiver);
			break;
		case "quest":
			if (coinDoubler)
			{
				rewardAmount *= 2;
			}
			AddCoin(rewardAmount);
			rewardMenu = "RewardCoins";
			if (rewardSound)
			{
				SoundPlay(rewardSound);
			}
			gameObject.BroadcastMessage("DoAction", rewardMenu, SendMessageOptions.DontRequireReceiver);
			break;
		case "freebie":
		{
			// The first two chests give 100 to 120 coins; later ones give 60 to 100, or 100 to 140
			// one time in 10, before doubling.
			int freebieCount = PlayerPrefs.GetInt("freebieCount");
			if (freebieCount < 2)
			{
				rewardAmount = Random.Range(10, 13) * 10;
			}
			else
			{
				rewardAmount = Random.Range(6, 11) * 10;
				if (Random.Range(0, 10) == 0)
				{
					rewardAmount = Random.Range(10, 15) * 10;
				}
			}
			PlayerPrefs.SetInt("freebieCount", freebieCount + 1);
			if (coinDoubler)
			{
				rewardAmount *= 2;
			}
			AddCoin(rewardAmount);
			eAnalytics.CurrencyAcquiredTimed(rewardAmount, coins);
			rewardMenu = "RewardCoins";
			if (rewardSound)
			{
				SoundPlay(rewardSound);
			}
			gameObject.BroadcastMessage("DoAction", rewardMenu, SendMessageOptions.DontRequireReceiver);
			break;
		}
		case "character":
			ThemeUnlockRandom();
			feature = string.Empty;
			break;
		}
	}

	/// <summary>
	/// Offers the rating prompt instead of the game-over menu after a reward above 50 coins, once
	/// more than two themes are unlocked and 100 coins are held.
	/// </summary>
	public void RewardCoinsMenuAfter()
	{
		if (rewardAmount > 50 && !eRating.IsRated() && unlockedThemes > 2 && coins >= 100)
		{
			eRating.Disable();
			gameObject.BroadcastMessage("DoAction", "RateUs", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			gameObject.BroadcastMessage("DoAction", "GameOver", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void FeatureVideoCheck()
	{
		if (feature == "EarnStarsActive")
		{
			FeatureChoose();
		}
	}

	/// <summary>
	/// Picks a random locked theme for the upsell icon, or 0 when none is left.
	/// </summary>
	public void FeatureChoose()
	{
		upsellID = RandomLockedID();
		gameObject.BroadcastMessage("UpdateUpsellIcon", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Chooses a feature to advertise. Later checks override earlier ones, so a ready free chest
	/// beats buying with coins, which beats a reward video. With none, a fresh promo wins,
	/// otherwise a random pick from options differing from the last feature.
	/// </summary>
	public void FeatureChooseOLD()
	{
		string lastFeature = feature;
		string newFeature = string.Empty;
		if (eAds.VideoIsReady() && lastFeature != "EarnStarsActive" && !eReplay.isPrimed && Random.Range(0, 3) == 0)
		{
			newFeature = "EarnStarsActive";
		}
		if (coins >= 100 && lastFeature != "SmashBuyActive")
		{
			newFeature = "SmashBuyActive";
		}
		if (eBonusTimer.MinutesToGo() == "0:00" && lastFeature != "SmashFreeActive")
		{
			newFeature = "SmashFreeActive";
		}
		upsellID = RandomLockedID();
		if (newFeature == string.Empty)
		{
			if (ePromo.fresh)
			{
				newFeature = "PromoActive";
			}
			else
			{
				// At least one of the first two options is always added, since the last feature
				// cannot equal both, so the random pick never sees an empty list.
				List<string> choices = new List<string>();
				if (lastFeature != "MoreGamesActive")
				{
					choices.Add("MoreGamesActive");
				}
				if (lastFeature != "InventoryActive")
				{
					choices.Add("InventoryActive");
				}
				if (eSocial.LoggedIn() && lastFeature != "LeaderboardActive")
				{
					choices.Add("LeaderboardActive");
				}
				if (!eRating.IsRated() && score > 20 && lastFeature != "RateUsActive")
				{
					choices.Add("RateUsActive");
				}
				if (ePromo.ready && !ePromo.clicked && lastFeature != "PromoActive")
				{
					choices.Add("PromoActive");
				}
				if (coins >= 50 && coins < 100 && lastFeature != "SmashStars")
				{
					choices.Add("SmashStars");
				}
				if (!coinDoubler && eIAP.ready && lastFeature != "CoinDoublerActive")
				{
					choices.Add("CoinDoublerActive");
				}
				if (eBonusTimer.MinutesToGo() != "0:00" && lastFeature != "SmashTime")
				{
					choices.Add("SmashTime");
				}
				// Added twice to double the upsell's chance.
				if (upsellID != 0)
				{
					choices.Add("UpsellActive");
					choices.Add("UpsellActive");
				}
				newFeature = choices[Random.Range(0, choices.Count)];
			}
		}
		feature = newFeature;
		if (feature == "UpsellActive")
		{
			gameObject.BroadcastMessage("UpdateUpsellIcon", SendMessageOptions.DontRequireReceiver);
		}
		if (feature == "InviteRewardActive")
		{
			UpdateCharacterRewardIcon();
		}
	}

	public void UpdateCharacterRewardIcon()
	{
		gameObject.BroadcastMessage("UpdateFriendRewardIcon", "Monkey", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Collects locked themes from index 1 below maxRandom and returns one at random; 0 means none
	/// is left.
	/// </summary>
	private int RandomLockedID()
	{
		List<int> lockedIDs = new List<int>();
		int result = 0;
		for (int i = 1; i < maxRandom; i++)
		{
			if (themes[i].status == "locked")
			{
				lockedIDs.Add(i);
			}
		}
		if (lockedIDs.Count > 0)
		{
			result = lockedIDs[Random.Range(0, lockedIDs.Count)];
		}
		return result;
	}

	public void MoreGames()
	{
		eAds.MoreGames();
	}

	public void ShowUpsell()
	{
		showUpsell = true;
		gameObject.BroadcastMessage("DoAction", "Inventory", SendMessageOptions.DontRequireReceiver);
	}

	public void BuyUpsell()
	{
		ThemeBuy(upsellID, false);
	}

	/// <summary>
	/// Performs the action behind the current feature banner; unknown feature names do nothing.
	/// </summary>
	public void FeatureShow()
	{
		switch (feature)
		{
		case "InviteRewardActive":
		case "InviteFriendsActive":
			gameObject.BroadcastMessage("DoAction", "FriendInvite", SendMessageOptions.DontRequireReceiver);
			break;
		case "UpsellActive":
			ThemeBuy(upsellID, false);
			break;
		case "PromoActive":
			ePromo.Download();
			break;
		case "CoinDoublerActive":
			StoreBuy("com.elvonia.Dive.CoinDoubler", false);
			break;
		case "InventoryActive":
			gameObject.BroadcastMessage("DoAction", "Inventory", SendMessageOptions.DontRequireReceiver);
			break;
		case "MoreGamesActive":
			MoreGames();
			break;
		case "ShareActive":
			gameObject.BroadcastMessage("DoAction", "Share", SendMessageOptions.DontRequireReceiver);
			break;
		case "LeaderboardActive":
			eSocial.ShowUI();
			break;
		case "RateUsActive":
			eRating.Show();
			break;
		case "EarnStarsActive":
			eAds.VideoShow();
			break;
		case "SmashBuyActive":
			reward = "character";
			gameObject.BroadcastMessage("DoAction", "Unlock", SendMessageOptions.DontRequireReceiver);
			break;
		case "SmashFreeActive":
			reward = "freebie";
			eBonusTimer.Reset();
			gameObject.BroadcastMessage("DoAction", "UnlockCoins", SendMessageOptions.DontRequireReceiver);
			break;
		}
	}

	public void GoFishing()
	{
		reward = "character";
		gameObject.BroadcastMessage("DoAction", "Unlock", SendMessageOptions.DontRequireReceiver);
	}

	public void OpenChest()
	{
		reward = "freebie";
		eBonusTimer.Reset();
		gameObject.BroadcastMessage("DoAction", "UnlockCoins", SendMessageOptions.DontRequireReceiver);
	}

	public void CheatFreebieIncr(int howMuch)
	{
		int freebieCount = PlayerPrefs.GetInt("freebieCount");
		PlayerPrefs.SetInt("freebieCount", freebieCount + 1);
		RefreshUI();
	}

	/// <summary>
	/// Keeps the doubler on for good once bought. Otherwise it reads the timer: more than 60 *
	/// (minutes + 1) seconds either way, 360 by default, clears it as invalid, zero or less turns
	/// it off, and a positive time keeps it on and returns it as "mm:ss".
	/// </summary>
	public string CheckCoinDoubler()
	{
		string result = string.Empty;
		if (coinDoublerUnlocked)
		{
			coinDoubler = true;
		}
		else
		{
			int secondsLeft = eTimer.TimeLeft("coinDoubler");
			if (Mathf.Abs(secondsLeft) > 60 * (videoDoublerMinutes + 1))
			{
				coinDoubler = false;
				eTimer.ClearTimer("coinDoubler");
			}
			else if (secondsLeft <= 0)
			{
				coinDoubler = false;
			}
			else
			{
				coinDoubler = true;
				result = ConvertTime(secondsLeft);
			}
		}
		return result;
	}

	/// <summary>
	/// Returns display text for a UI key; unknown keys fall through to their translation.
	/// </summary>
	public string GetData(string whichVar)
	{
		string result = string.Empty;
		switch (whichVar)
		{
		case "doubler_desc":
			result = string.Format(eTranslate.Translate("doubler_desc"), videoDoublerMinutes);
			return result;
		case "timed_unlock":
			result = string.Format(eTranslate.Translate("timed_unlock"), videoDoublerMinutes);
			return result;
		case "streak":
		{
			int streak = eGift.GetStreak();
			if (streak > 0)
			{
				result = string.Format(eTranslate.Translate("streak"), streak);
			}
			return result;
		}
		// Returns "off" once the doubler is bought and "on" while it can still be bought.
		case "coinDoublerUnlocked":
			result = "on";
			if (coinDoublerUnlocked)
			{
				result = "off";
			}
			return result;
		case "coinDoubler":
			result = CheckCoinDoubler();
			return result;
		case "twitter_follow":
			if (PlayerPrefs.GetInt("twitter") == 0)
			{
				result = eTranslate.Translate(whichVar);
			}
			else
			{
				result = " ";
			}
			return result;
		case "facebook_like":
			if (PlayerPrefs.GetInt("facebook") == 0)
			{
				result = eTranslate.Translate(whichVar);
			}
			else
			{
				result = " ";
			}
			return result;
		case "aggregrate_score":
			result = eTranslate.Translate("aggregate_score") + ": " + aggregateScore;
			return result;
		case "theme_best":
			if (themeBest)
			{
				result = eTranslate.Translate(themes[scoreThemeID].title) + " " + eTranslate.Translate("new_best");
			}
			else
			{
				result = string.Empty;
			}
			return result;
		case "score_theme":
			if (PlayerPrefs.GetInt("bestScore_" + themes[themeID].id) == 0)
			{
				result = string.Empty;
			}
			else
			{
				result = eTranslate.Translate("best") + ": " + PlayerPrefs.GetInt("bestScore_" + themes[themeID].id);
			}
			return result;
		case "clams":
			result = string.Empty + clams;
			return result;
		case "collectmessage":
			result = collectMessage;
			return result;
		case "eggs":
		case "boots":
			if (specialCount.ContainsKey(whichVar))
			{
				result = string.Empty + specialCount[whichVar];
			}
			else
			{
				result = "0";
			}
			return result;
		case "freegame":
			result = string.Empty + ((!ePromo.FreeGame()) ? "off" : "on");
			Debug.Log("LoggedIN: " + result);
			return result;
		case "logged_in":
			result = string.Empty + ((!eSocial.LoggedIn()) ? "off" : "on");
			Debug.Log("LoggedIN: " + result);
			return result;
		case "friend_desc1":
			result = string.Format(eTranslate.Translate("friend_desc1"), friendBonus);
			return result;
		case "invite_desc1":
			result = string.Format(eTranslate.Translate("invite_desc1"), friendBonus);
			return result;
		case "replay_available":
			result = string.Empty + ((!eReplay.Available()) ? "off" : "on");
			return result;
		case "recording":
			result = string.Empty + ((!eReplay.isPrimed) ? "off" : "on");
			return result;
		case "replay_button":
			if (eReplay.isPrimed)
			{
				result = eTranslate.Translate("stop_recording");
			}
			else
			{
				result = eTranslate.Translate("start_recording");
			}
			return result;
		case "remove_ads":
			if (adsOn)
			{
				result = eTranslate.Translate("remove_ads");
			}
			else
			{
				result = string.Empty;
			}
			return result;
		case "upsell_price":
			result = string.Empty + eIAP.GetPrice("com.elvonia.Dive." + themes[upsellID].storeKitID);
			return result;
		case "press_to_dash":
			result = eTranslate.Translate("press_to_dash");
			return result;
		case "restoreMessage":
			result = restoreMessage;
			return result;
		case "battery":
			result = string.Empty + ((!batteryConserved) ? "off" : "on");
			return result;
		case "tutorial":
			result = string.Empty + ((!tutorial) ? "off" : "on");
			return result;
		case "sound":
			result = string.Empty + ((!soundOn) ? "off" : "on");
			return result;
		case "tutorialHint":
			result = tutorialHint;
			return result;
		case "promoOffer":
			result = ePromo.offer;
			return result;
		case "friendCoins":
			if (Random.Range(0, 2) == 1)
			{
				result = "Friend Coins";
			}
			else
			{
				result = "Invite Friends";
			}
			return result;
		case "cheats":
			result = "Cheats " + ((!cheatsOn) ? "OFF" : "ON");
			return result;
		case "freebieCount":
			result = "Freebies: " + PlayerPrefs.GetInt("freebieCount");
			return result;
		case "themeName":
			result = themes[themeID].id;
			return result;
		case "rewardAmount":
			result = string.Empty + rewardAmount;
			return result;
		case "clamTime":
			result = eGift.SecondsUntilHourBonusReady();
			if (result == "00:00")
			{
				result = eTranslate.Translate("free");
			}
			if (eGift.dayReady)
			{
				result = eTranslate.Translate("free");
			}
			return result;
		case "timeLeft":
			result = eBonusTimer.MinutesToGo();
			if (result == "0:00")
			{
				result = eTranslate.Translate("free");
			}
			return result;
		case "coinsNeeded":
			if (coins >= 100)
			{
				result = eTranslate.Translate("go_fish");
			}
			else
			{
				result = string.Empty + coins + "/100";
			}
			return result;
		case "feature":
			result = feature;
			return result;
		case "score":
			result = string.Empty + score;
			return result;
		case "coins":
			result = string.Empty + coins;
			return result;
		case "scoreFinal":
			result = eTranslate.Translate("score") + ": " + score + "\n" + eTranslate.Translate("best") + ": " + bestScore;
			return result;
		case "top":
			result = "top " + bestScore;
			return result;
		case "title":
			result = title;
			return result;
		case "version":
			result = "©ELVONIA.COM 2015-2017 v." + version;
			return result;
		// The bonus shown is one less than keyDownBonus, the multiplier used by the last point:
		// after points worth 1, 2 and 3 it reads "x3".
		case "bonus":
			if (keyDownBonus <= 2)
			{
				result = string.Empty;
			}
			else
			{
				result = "x" + (keyDownBonus - 1);
			}
			return result;
		case "ad_ready":
			result = ((!eAds.VideoIsReady()) ? "off" : "on");
			return result;
		case "ios":
			result = "off";
			return result;
		case "theme_count":
			result = unlockedThemes + "/" + themes.Length;
			return result;
		}
		result = eTranslate.Translate(whichVar);
		return result;
	}

	/// <summary>
	/// Dash control for demo and tutorial. In the tutorial the clock runs at start speed only when
	/// the held button matches the dash state, so the scene pauses until the player follows the
	/// hint.
	/// </summary>
	public void TutorialDash(bool dashIt)
	{
		bool wasDashing = dashing;
		if (!dashIt || (state != "demo" && state != "tutorial"))
		{
			dashing = false;
			scrollVector = baseScrollVector;
			accelerator = 1f;
		}
		else
		{
			dashing = true;
			// The accelerator is read before being set to 1.1, so the first dash call uses the
			// previous value.
			scrollVector = baseScrollVector * 2f * accelerator;
			accelerator = 1.1f;
		}
		if (state == "tutorial")
		{
			if (dashing)
			{
				tutorialHint = eTranslate.Translate("tute_hint1");
				if (Input.GetMouseButton(0))
				{
					timeMultiplier = startTimeMultiplier;
				}
				else
				{
					timeMultiplier = 0f;
				}
			}
			else
			{
				tutorialHint = eTranslate.Translate("tute_hint2");
				if (!Input.GetMouseButton(0))
				{
					timeMultiplier = startTimeMultiplier;
				}
				else
				{
					timeMultiplier = 0f;
				}
			}
			if (updateUIListener != null)
			{
				updateUIListener();
			}
		}
		keyDownBonus = 1;
		if (wasDashing != dashing)
		{
			DashingChanged();
		}
	}

	/// <summary>
	/// Per frame, outside preloading and title: in a real run holding the button dashes at base
	/// speed times two times the accelerator, for example -4 * 2 * 1.5 = -12 per second. Releasing
	/// restores base speed and resets the accelerator and bonus.
	/// </summary>
	private void Update()
	{
		bool wasDashing = dashing;
		if (state == "preloading" || state == "title")
		{
			return;
		}
		if (state != "demo" && state != "tutorial")
		{
			if (Input.GetMouseButton(0) && state == "playing")
			{
				dashing = true;
				scrollVector = baseScrollVector * 2f * accelerator;
				accelerator = Mathf.Clamp(accelerator + Time.deltaTime, 1f, 2.5f);
			}
			else
			{
				dashing = false;
				scrollVector = baseScrollVector;
				if (mode == "easy")
				{
					scrollVector = new Vector3(scrollVector.x, 0f, scrollVector.z);
				}
				accelerator = 1f;
				keyDownBonus = 1;
			}
		}
		// Scroll is scaled by timeMultiplier; at -8 per second and 0.75 this adds 6 per second, so
		// with spacing 6 one obstacle drops each second.
		lastDropY += scrollVector.y * Time.deltaTime * timeMultiplier;
		if (Mathf.Abs(lastDropY) >= spacing)
		{
			AddObstacle();
			if (score >= nextCoinScore)
			{
				if (nextCoinScore == 98)
				{
					ShowCoin("Centurion");
				}
				else
				{
					ShowCoin(string.Empty);
				}
				// Moves the threshold to the next value ending in 8, for example score 23 gives
				// floor(25 / 10) * 10 + 8 = 28; a threshold of 98 spawns the "Centurion" coin.
				nextCoinScore = Mathf.FloorToInt((score + 2) / 10f) * 10 + 8;
			}
		}
		if (wasDashing != dashing)
		{
			DashingChanged();
		}
	}

	private void ResetObstacles()
	{
		foreach (GameObject obstacle in obstacles)
		{
			obstacle.SetActive(false);
		}
	}

	/// <summary>
	/// Starts a run from title, demo or tutorial. With the tutorial on, the first call only asks
	/// about the tutorial; a second call from the tutorial state shows it and drops the first
	/// obstacle. Otherwise the run starts playing at once.
	/// </summary>
	public void GameStart()
	{
		if (state != "title" && state != "demo" && state != "tutorial")
		{
			return;
		}
		CancelInvoke("StartDemo");
		eAnalytics.GameStart();
		CheckCoinDoubler();
		timeMultiplier = startTimeMultiplier;
		lastDropY = 0f;
		keyDownBonusHistory = new List<int>();
		themeBest = false;
		startCoins = coins;
		specialReady = true;
		// Friend list refills only in the editor; elsewhere names already shown stay removed.
		if (Application.isEditor)
		{
			friendScores = new Dictionary<string, int>(allFriendScores);
		}
		ResetObstacles();
		if (startSounds.Length > 0)
		{
			SoundPlay(startSounds[Random.Range(0, startSounds.Length)]);
		}
		CancelInvoke("RandomSound");
		if (randomSounds.Length > 0)
		{
			Invoke("RandomSound", 5f + Random.Range(0, 5));
		}
		if (tutorial && state != "tutorial")
		{
			gameMenu = "TutorialQuestion";
			state = "tutorial";
		}
		else if (tutorial)
		{
			gameMenu = "Tutorial";
			state = "tutorial";
			AddObstacle();
		}
		else
		{
			gameMenu = "Main";
			state = "playing";
			AddObstacle();
		}
		Invoke("ShowGameMenu", 1f);
	}

	/// <summary>
	/// Turns the tutorial off and saves that, then moves to the demo state so GameStart accepts the
	/// call and begins a real run.
	/// </summary>
	public void TutorialDone()
	{
		TutorialToggle();
		lowScoreCounter = 0;
		state = "demo";
		GameStart();
	}

	private void ShowGameMenu()
	{
		gameObject.BroadcastMessage("DoAction", gameMenu, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Plays a random theme sound during play and reschedules itself every 10 to 19 seconds; it
	/// stops once the run is no longer playing.
	/// </summary>
	private void RandomSound()
	{
		if (state != "playing")
		{
			return;
		}
		if (randomSounds.Length > 0)
		{
			SoundPlay(randomSounds[Random.Range(0, randomSounds.Length)]);
		}
		Invoke("RandomSound", 10f + Random.Range(0, 10));
	}

	public void GameQuickStart()
	{
		quickStart = true;
		Application.LoadLevel("Main");
	}

	public void GameReload()
	{
		Application.LoadLevel("Main");
	}

	/// <summary>
	/// Keeps a crash title from being cleared by an empty title.
	/// </summary>
	public void UpdateTitle(string newTitle)
	{
		if (title == "\nCrash" && newTitle == string.Empty)
		{
			return;
		}
		title = newTitle;
		gameObject.BroadcastMessage("UpdateUI", SendMessageOptions.DontRequireReceiver);
	}

	public void RefreshUI()
	{
		gameObject.BroadcastMessage("UpdateUI", SendMessageOptions.DontRequireReceiver);
	}

	private void AnotherMinutePlayed()
	{
		eTracker.IncrInt("minutes_played", 1, true);
		eQuests.IncrementEvent("EVENT_ID_MINUTE_PLAYED", 1);
	}

	/// <summary>
	/// Recounts unlocked themes and reports progress to three character achievements, for example 7
	/// unlocked gives 70%, 35% and about 23%.
	/// </summary>
	private void UpdateThemeCount()
	{
		unlockedThemes = 0;
		foreach (Theme theme in themes)
		{
			if (theme.status == "unlocked")
			{
				unlockedThemes++;
			}
		}
		eTracker.SetInt("characters_unlocked", unlockedThemes, true);
		eSocial.ReportProgress("ACHIEVEMENT_ID_CHARACTERS_10", Mathf.Clamp(eTracker.GetInt("characters_unlocked", 0) * 100 / 10f, 0f, 100f));
		eSocial.ReportProgress("ACHIEVEMENT_ID_CHARACTERS_20", Mathf.Clamp(eTracker.GetInt("characters_unlocked", 0) * 100 / 20f, 0f, 100f));
		eSocial.ReportProgress("ACHIEVEMENT_ID_CHARACTERS_30", Mathf.Clamp(eTracker.GetInt("characters_unlocked", 0) * 100 / 30f, 0f, 100f));
	}

	private void CalculateAggregateScore()
	{
		aggregateScore = 0;
		foreach (Theme theme in themes)
		{
			aggregateScore += PlayerPrefs.GetInt("bestScore_" + theme.id);
		}
	}

	/// <summary>
	/// Ends a run only from "playing": records stats, saves per-theme and overall bests, reports
	/// achievements and leaderboards, then opens the end menu after two seconds.
	/// </summary>
	public void GameOver()
	{
		if (state != "playing")
		{
			return;
		}
		state = "gameover";
		scoreThemeID = themeID;
		eAnalytics.GameOver();
		CheckCoinDoubler();
		MusicStop();
		if (score < 1)
		{
			lowScoreCounter++;
			if (lowScoreCounter > 5)
			{
				tutorial = true;
			}
		}
		else
		{
			lowScoreCounter = 0;
		}
		eTracker.IncrInt("games_played", 1, false);
		eTracker.IncrInt("points_scored", score, false);
		eTracker.IncrInt("coins_collected", coins - startCoins, false);
		int themeBestScore = PlayerPrefs.GetInt("bestScore_" + themes[themeID].id);
		if (score > themeBestScore)
		{
			PlayerPrefs.SetInt("bestScore_" + themes[themeID].id, score);
			themeBest = true;
		}
		// Ties also rewrite the overall best, which leaves the stored value unchanged.
		if (score >= bestScore)
		{
			bestScore = score;
			PlayerPrefs.SetInt("bestScore", bestScore);
		}
		CalculateAggregateScore();
		// Achievement progress is a clamped percentage; a score of 150 reports 100%, 75% and 30%.
		eSocial.ReportProgress("ACHIEVEMENT_ID_SCORE_100", Mathf.Clamp(score * 100 / 100f, 0f, 100f));
		eSocial.ReportProgress("ACHIEVEMENT_ID_SCORE_200", Mathf.Clamp(score * 100 / 200f, 0f, 100f));
		eSocial.ReportProgress("ACHIEVEMENT_ID_SCORE_500", Mathf.Clamp(score * 100 / 500f, 0f, 100f));
		eSocial.ReportProgress("ACHIEVEMENT_ID_GAMES_100", Mathf.Clamp(eTracker.GetInt("games_played", 0) * 100 / 100f, 0f, 100f));
		eSocial.ReportProgress("ACHIEVEMENT_ID_GAMES_500", Mathf.Clamp(eTracker.GetInt("games_played", 0) * 100 / 500f, 0f, 100f));
		eSocial.ReportProgress("ACHIEVEMENT_ID_GAMES_1000", Mathf.Clamp(eTracker.GetInt("games_played", 0) * 100 / 1000f, 0f, 100f));
		eSocial.ReportScore(score, "LEADERBOARD_ID_SCORE");
		eSocial.ReportScore(aggregateScore, "LEADERBOARD_ID_AGGREGATE_SCORE");
		eQuests.IncrementEvent("EVENT_ID_GAME_PLAYED", 1);
		eQuests.IncrementEvent("EVENT_ID_POINTS_SCORED", (uint)score);
		eQuests.IncrementEvent("EVENT_ID_COINS_COLLECTED", (uint)(coins - startCoins));
		RefreshUI();
		Invoke("GameOverMenu", 2f);
	}

	private void CaptureImage()
	{
		eShare.CaptureImage();
	}

	/// <summary>
	/// Quest rewards come as "clams:N", "theme:Name", any other "kind:N" paid as coins, or a bare
	/// number of coins. int.Parse throws on text that is not a number.
	/// </summary>
	private void QuestClaimed(string rewardData)
	{
		string[] rewardParts = rewardData.Split(':');
		if (rewardParts.Length == 2)
		{
			if (rewardParts[0] == "clams")
			{
				ClaimClams(int.Parse(rewardParts[1]));
			}
			else if (rewardParts[0] == "theme")
			{
				int rewardThemeID = ThemeGetOrder(rewardParts[1]);
				ThemeUnlock(rewardThemeID, true);
			}
			else
			{
				ClaimReward(int.Parse(rewardParts[1]));
			}
		}
		else
		{
			ClaimReward(int.Parse(rewardData));
		}
	}

	public void ClaimReward(int rewardCoins)
	{
		reward = "quest";
		rewardAmount = rewardCoins;
		Reward();
	}

	public void ClaimClams(int rewardClams)
	{
		reward = "clams";
		rewardAmount = rewardClams;
		Reward();
	}

	/// <summary>
	/// After a run, grants a special theme if one is ready, otherwise the Centurion theme after
	/// reaching 100, using the same unlock-count rule as UnlockedSpecial. The game-over menu opens
	/// only when no reward menu was shown, and an interstitial ad follows while ads are on.
	/// </summary>
	private void GameOverMenu()
	{
		if (!UnlockedSpecial())
		{
			if (unlocked100)
			{
				int centurionID = ThemeGetOrder("Centurion");
				int unlockCount = PlayerPrefs.GetInt("theme_" + themes[centurionID].id);
				bool showMenu = false;
				if (unlockCount % 5 == 0)
				{
					showMenu = true;
				}
				unlockCount++;
				if (unlockCount > 1 && unlockCount % 5 == 0)
				{
					showMenu = true;
				}
				if (showMenu)
				{
					ThemeUnlock(centurionID, true);
				}
				else
				{
					ThemeUnlock(centurionID, false);
					gameObject.BroadcastMessage("DoAction", "GameOver", SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				gameObject.BroadcastMessage("DoAction", "GameOver", SendMessageOptions.DontRequireReceiver);
			}
		}
		if (adsOn)
		{
			eAds.InterShow();
		}
	}

	public void SoundPlay(AudioClip clip)
	{
		GetComponent<AudioSource>().pitch = 1f;
		GetComponent<AudioSource>().PlayOneShot(clip);
	}

	public void MusicPlay(AudioClip clip)
	{
		music.clip = clip;
		music.loop = true;
		music.Play();
	}

	public void MusicStop()
	{
		music.Stop();
	}

	/// <summary>
	/// Mutes all audio and schedules reminders when paused; on resume restores volume only if sound
	/// is on and clears pending notifications.
	/// </summary>
	private void OnApplicationPause(bool isPaused)
	{
		if (isPaused)
		{
			AudioListener.volume = 0f;
			LeaveGame();
		}
		else
		{
			if (soundOn)
			{
				AudioListener.volume = 1f;
			}
			eNotifications.Clear();
		}
	}

	public void LeaveGame()
	{
		eGift.AddNotification(eTranslate.Translate("free_clams_title"), eTranslate.Translate("free_clams_message"));
		eBonusTimer.AddNotification(eTranslate.Translate("timer_title"), eTranslate.Translate("timer_message"));
		// Reminders fire after 172800 and 604800 seconds, two days and one week.
		eNotifications.Schedule(172800, eTranslate.Translate("twoday_title"), eTranslate.Translate("twoday_message"));
		eNotifications.Schedule(604800, eTranslate.Translate("week_title"), eTranslate.Translate("week_message"));
	}

	public void QuitGame()
	{
		LeaveGame();
		Application.Quit();
	}

	/// <summary>
	/// Pays howMuch times friendBonus, 150 coins for 3 with the default of 50, without the doubler.
	/// </summary>
	public void RewardBonus(int howMuch)
	{
		rewardAmount = howMuch * friendBonus;
		AddCoin(rewardAmount);
		if (rewardSound)
		{
			SoundPlay(rewardSound);
		}
		gameObject.BroadcastMessage("DoAction", "RewardCoins", SendMessageOptions.DontRequireReceiver);
		Debug.Log("GAMECONTROL: Reward - " + rewardAmount);
	}

	/// <summary>
	/// Stores the reward type first because a successful video calls Reward, which pays whatever
	/// type is pending.
	/// </summary>
	public void VideoShow(string rewardType = "videoCoins")
	{
		reward = rewardType;
		eAds.VideoShow();
	}

	/// <summary>
	/// Formats seconds as "mm:ss", for example 125 gives "02:05"; zero or less gives an empty
	/// string.
	/// </summary>
	private string ConvertTime(int seconds)
	{
		if (seconds <= 0)
		{
			return string.Empty;
		}
		int minutes = Mathf.FloorToInt(seconds / 60f);
		int secondsLeft = seconds - minutes * 60;
		return string.Format("{0:00}:{1:00}", minutes, secondsLeft);
	}
}
