// The engine player's part: builds in code the scene that the game's scene file would hold (the
// GameControl object with its themes and prefabs, and under it the UI menus). Art is blank.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
	/// <summary>
	/// Two blank 4×4 textures. This one array object is handed to the inventory as its unlocked,
	/// locked and hidden textures alike, so all three fields share it.
	/// </summary>
	static readonly Texture2D[] blank = { new Texture2D(4, 4), new Texture2D(4, 4) };

	/// <summary>
	/// Every node gets a RectTransform, which is what later lets a node's transform be cast to
	/// RectTransform, as for the scroll content. SetParent with false keeps the node's local
	/// position, rotation and scale rather than its world placement. Components are added in the
	/// order given.
	/// </summary>
	static GameObject Node(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Prefab parts come from Host.Prefab instead of new GameObject, and the parent, null by
	/// default, is passed straight on to it.
	/// </summary>
	static GameObject PrefabNode(string name, Transform parent = null)
	{
		return Host.Prefab(name, parent);
	}

	/// <summary>
	/// A Text node. Only when a data key is given does it also get a DisplayDataUI bound to that
	/// key with live passed on; labels without a key stay plain text for other components to fill.
	/// </summary>
	static Text Label(string name, Transform parent, string data = null, bool live = false)
	{
		GameObject go = Node(name, parent, typeof(Text));
		if (data != null)
		{
			DisplayDataUI display = go.AddComponent<DisplayDataUI>();
			display.data = data;
			display.live = live;
		}
		return go.GetComponent<Text>();
	}

	/// <summary>
	/// A pressable node with Image, Button and CanvasGroup, plus a child "Label" Text that has no
	/// data key.
	/// </summary>
	static GameObject Button(string name, Transform parent)
	{
		GameObject go = Node(name, parent, typeof(Image), typeof(Button), typeof(CanvasGroup));
		Label("Label", go.transform);
		return go;
	}

	/// <summary>
	/// A blank 4×4 sprite covering the whole texture with its pivot in the centre; only the name
	/// differs between calls.
	/// </summary>
	static Sprite Art(string name)
	{
		Sprite s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		s.name = name;
		return s;
	}

	/// <summary>
	/// A scrolling pickup with a 0.4 radius collider. An empty special marks the plain coin, while
	/// the "eggs" pickup carries the special that the Bunny theme's collect value names.
	/// </summary>
	static Transform Pickup(string name, string special)
	{
		GameObject go = PrefabNode(name);
		Coin coin = go.AddComponent<Coin>();
		coin.specialName = special;
		coin.pickupSound = new AudioClip("pickup", 0.2f);
		// Each pickup gets its own Single and Double children, made under it so they move with it.
		coin.singleGO = PrefabNode("Single", go.transform);
		coin.doubleGO = PrefabNode("Double", go.transform);
		PrefabNode("Name", go.transform).AddComponent<Text>();
		go.AddComponent<Scroller>();
		go.AddComponent<Collider>().radius = 0.4f;
		return go.transform;
	}

	/// <summary>
	/// Obstacles pair GameEnder with the same Scroller as pickups, and a larger 0.6 radius
	/// collider.
	/// </summary>
	static Transform Obstacle(string name)
	{
		GameObject go = PrefabNode(name);
		go.AddComponent<GameEnder>();
		go.AddComponent<Scroller>();
		go.AddComponent<Collider>().radius = 0.6f;
		return go.transform;
	}

	/// <summary>
	/// The explosion is made as its own prefab with no parent, not under the player object.
	/// </summary>
	static Transform Player(string name)
	{
		GameObject go = PrefabNode(name);
		ExplodeDestroy explode = go.AddComponent<ExplodeDestroy>();
		explode.explosion = PrefabNode("Explosion").transform;
		explode.explodeSound = new AudioClip("explode", 0.5f);
		GameObject body = PrefabNode("Body", go.transform);
		// Program.Way finds the player by this tag, and its capsule test leaves out layer 9, so
		// this body never blocks its own test.
		body.tag = "Player";
		body.layer = 9;
		body.AddComponent<Collider>().radius = 0.5f;
		return go.transform;
	}

	static Transform Background(string name)
	{
		GameObject go = PrefabNode(name);
		go.AddComponent<AmbientLight>();
		go.AddComponent<AmbientSound>().ambient = new AudioClip("ambient", 30f);
		CameraMover mover = go.AddComponent<CameraMover>();
		// The camera position the background's CameraMover holds: 3 up and 10 back from the
		// origin.
		mover.position = new Vector3(0, 3, -10);
		return go.transform;
	}

	static Transform Icon(string name)
	{
		// The icon is named from the theme id plus "Icon", e.g. "DiverIcon", and has a Mesh child
		// carrying its renderer.
		GameObject go = PrefabNode(name + "Icon");
		PrefabNode("Mesh", go.transform).AddComponent<MeshRenderer>();
		return go.transform;
	}

	/// <summary>
	/// Each call builds a fresh set of prefabs named from the id, e.g. "Shark" gives "SharkPlayer",
	/// "SharkBackground", "SharkRock" and "SharkReef"; the title is simply the id.
	/// </summary>
	static Theme MakeTheme(string id, string storeKitID, bool hidden, string collect, string hiddenMessage)
	{
		Theme theme = new Theme();
		theme.id = id;
		theme.title = id;
		theme.storeKitID = storeKitID;
		theme.hidden = hidden;
		theme.collect = collect;
		theme.hiddenMessage = hiddenMessage;
		theme.icon = Icon(id);
		theme.player = Player(id + "Player");
		theme.background = Background(id + "Background");
		theme.obstacle = Obstacle(id + "Rock");
		theme.obstacle2 = Obstacle(id + "Reef");
		theme.startSounds = new AudioClip[] { new AudioClip(id + "Start", 1f) };
		return theme;
	}

	/// <summary>Registers the "Main" level and builds the first scene; the returned GameControl wakes on the first frame's activation.</summary>
	public static GameControl Build()
	{
		// Registered first, so the Main level's camera can be built whenever the host loads that
		// level.
		Host.RegisterLevel("Main", BuildMain);
		GameObject root = new GameObject("GameControl");
		// Unity runs Awake only once a component's object is active, so keeping the root inactive
		// lets every field below be filled before GameControl or any UI component wakes.
		root.SetActive(false);
		root.AddComponent<AudioSource>();
		GameControl gc = root.AddComponent<GameControl>();
		gc.englishFont = new Font("Latin");
		gc.otherFont = new Font("Unicode");
		gc.scoreSound = new AudioClip("score", 0.2f);
		gc.rewardSound = new AudioClip("reward", 1f);
		gc.clamSound = new AudioClip("clam", 0.5f);
		gc.sound100 = new AudioClip[] { new AudioClip("hundred", 1f) };
		// The array order is the theme index. Bunny and Centurion are hidden: Bunny is collected
		// through "eggs", and Centurion is earned as its message key tells.
		gc.themes = new Theme[]
		{
			MakeTheme("Diver", "diver", false, string.Empty, string.Empty),
			MakeTheme("Shark", "shark", false, string.Empty, string.Empty),
			MakeTheme("Turtle", "turtle", false, string.Empty, string.Empty),
			MakeTheme("Bunny", "bunny", true, "eggs", string.Empty),
			MakeTheme("Centurion", "centurion", true, string.Empty, "centurion_message"),
		};
		gc.coinPrefab = Pickup("Coin", string.Empty);
		gc.specials = new Transform[] { Pickup("eggs", "eggs") };
		// An FPS display under the root.
		Node("FPS", root.transform, typeof(FPSUI));
		// The menus are built under the root, so messages broadcast on GameControl's object, such
		// as Program's "do" command, reach them too.
		BuildUI(root.transform);
		root.SetActive(true);
		return gc;
	}

	static void BuildMain()
	{
		// The Main level only adds a camera, tagged MainCamera so that Camera.main can find it.
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<ImmersiveModeInitializer>();
	}

	static void BuildUI(Transform root)
	{
		// The canvas node holds MenuControl and Menu. Each of its direct children built below is
		// one screen, which Program.Status lists while active.
		GameObject canvas = Node("Menus", root, typeof(MenuControl));
		Menu menu = canvas.AddComponent<Menu>();
		menu.soundPress = new AudioClip("press", 0.1f);
		menu.soundRelease = new AudioClip("release", 0.1f);
		Transform ui = canvas.transform;

		Transform title = Node("Title", ui).transform;
		// Keys such as "top" and "version" are the data each DisplayDataUI shows; only the labels
		// passed true get the live flag.
		Label("Best", title, "top");
		Label("Version", title, "version");
		Node("Store", title, typeof(Image)).AddComponent<PlatformImage>().androidImage = Art("play");
		Node("Slides", title, typeof(Image)).AddComponent<CycleImages>().images = new Sprite[] { Art("slide1"), Art("slide2") };

		Transform game = Node("Game", ui).transform;
		Label("Score", game, "score");
		Label("Coins", game, "coins");
		Label("Clams", game, "clams", true);
		Label("Bonus", game, "bonus");
		// The collect message slides in along 100 units of y whenever its value changes.
		DisplayDataUI slide = Label("Collect", game, "collectmessage", true).GetComponent<DisplayDataUI>();
		slide.animateOnChange = DisplayDataUI.ChangeType.SlideIn;
		slide.changeVector = new Vector2(0, 100);
		// The dash button's label shows the "press_to_dash" data.
		GameObject dash = Node("DashButton", game, typeof(Image), typeof(ColorChangerDash));
		Label("Label", dash.transform, "press_to_dash");
		Node("Tint", game, typeof(Image)).AddComponent<ColorChanger>().useColor = ColorChanger.ColorType.Wipe;

		Node("Main", ui);
		Transform instructs = Node("Instructs", ui).transform;
		// Instructions sits on the same node as its Text and is given the two lines to show.
		Instructions lines = Node("Lines", instructs, typeof(Text)).AddComponent<Instructions>();
		lines.lines = new string[] { "Hold to dash", "Let go to stop" };
		GameObject hand = Node("Hand", instructs, typeof(Image));
		// The hand image moves between its start and a point 100 units up.
		hand.AddComponent<PingPong>().endOffset = new Vector3(0, 100, 0);
		// After 4 seconds the timer hides only the hand; the Lines node stays.
		HideTimer timer = Node("Timer", instructs).AddComponent<HideTimer>();
		timer.hide = new GameObject[] { hand };
		timer.hideAfterSeconds = 4f;

		Node("TutorialQuestion", ui);
		Transform tutorial = Node("Tutorial", ui).transform;
		Node("DashChecker", tutorial, typeof(Image), typeof(DashChecker));
		Label("Hint", tutorial, "tutorialHint", true);

		// BounceIn sits on the GameOver screen node itself.
		Transform over = Node("GameOver", ui, typeof(BounceIn)).transform;
		Label("Final", over, "scoreFinal");
		Label("ThemeBest", over, "theme_best");
		Label("Aggregate", over, "aggregrate_score");
		Label("CoinsNeeded", over, "coinsNeeded");
		Label("TimeLeft", over, "timeLeft");
		// NewBest gets no component of its own; GameOverShow is handed it as the object to show.
		GameObject crashBadge = Node("NewBest", over);
		over.gameObject.AddComponent<GameOverShow>().objectsToShow = new GameObject[] { crashBadge };
		// Three badges, each with CanvasGroup, BadgeUI and a child "Count" label without a data
		// key.
		foreach (string badge in new string[] { "Quests", "Gift", "CoinDoublerVideo" })
		{
			Label("Count", Node(badge, over, typeof(CanvasGroup), typeof(BadgeUI)).transform);
		}
		// The gift button pulses, and its Badge node is wired to GiftButton as badgeGO.
		GameObject gift = Node("GiftButton", over, typeof(Pulse));
		GameObject giftBadge = Node("Badge", gift.transform);
		Label("Count", giftBadge.transform);
		gift.AddComponent<GiftButton>().badgeGO = giftBadge;
		GameObject feature = Node("Feature", over, typeof(Button));
		// One empty child per feature state, and FeatureControl is added after all of them. Only
		// PromoActive gets an icon with PromoImage.
		foreach (string name in new string[] { "MoreGames", "UpsellActive", "PromoActive", "CoinDoublerActive", "InventoryActive", "LeaderboardActive", "RateUsActive", "EarnStarsActive", "SmashBuyActive", "SmashFreeActive", "SmashStars", "SmashTime" })
		{
			GameObject child = Node(name, feature.transform);
			if (name == "PromoActive") Node("Icon", child.transform, typeof(Image), typeof(PromoImage));
		}
		feature.AddComponent<FeatureControl>();
		GameObject scroll = Node("Featured", over, typeof(ScrollRect));
		GameObject content = Node("Content", scroll.transform);
		// The cast holds because Node gives every node a RectTransform.
		scroll.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
		// Eight feature buttons in the scroll content, each a Button with FeatureButton;
		// ScrollFeatured is added after them.
		foreach (string name in new string[] { "Quests", "OpenChest", "GoFishing", "FreeClams", "WatchVideo", "CoinDoubler", "Shop", "Promo" })
		{
			Button(name, content.transform).AddComponent<FeatureButton>();
		}
		scroll.AddComponent<ScrollFeatured>();
		// HideObject reads the "recording" data and is given the separate Recording node as the
		// object to hide.
		HideObject replay = Node("ReplayToggle", over).AddComponent<HideObject>();
		replay.data = "recording";
		replay.objectToHide = Node("Recording", over);
		Label("ReplayButton", over, "replay_button");

		// The crash screen is an Image with AnimateUI, a Jiggle node, and a MessageUI node whose
		// child label has no data key.
		Transform crash = Node("Crash", ui, typeof(Image), typeof(AnimateUI)).transform;
		Node("Shake", crash, typeof(Jiggle));
		Label("Message", Node("Message", crash, typeof(MessageUI)).transform);

		Transform inventory = Node("Inventory", ui).transform;
		// Inventory's fields point at nodes made here. Labels without data keys, such as Name,
		// Price and Message, are left for Inventory to fill, while Count shows "theme_count".
		Inventory inv = inventory.gameObject.AddComponent<Inventory>();
		inv.iconCamera = Node("IconCamera", inventory, typeof(Camera)).GetComponent<Camera>();
		inv.iconParent = Node("Icons", inventory).transform;
		inv.iconOffset = 2f;
		inv.iconZoom = true;
		inv.selectSound = new AudioClip("select", 0.1f);
		inv.newGO = Node("New", inventory);
		inv.clamBonusGO = Node("ClamBonus", inventory);
		inv.scoreTheme = Label("ThemeScore", inventory);
		inv.buyGO = Node("Buy", inventory);
		inv.buyButtonText = Label("Price", inv.buyGO.transform);
		inv.playGO = Node("Play", inventory);
		inv.buyButtonImage = Node("PlayImage", inv.playGO.transform, typeof(Image)).GetComponent<Image>();
		inv.itemName = Label("Name", inventory);
		inv.adMessage = Label("Message", inventory);
		inv.characterCounter = Label("Count", inventory, "theme_count");
		inv.starBurst = Node("StarBurst", inventory);
		inv.flash = Node("Flash", inventory);
		inv.playSprite = Art("play");
		inv.buySprite = Art("buy");
		inv.unlockedTextures = blank;
		inv.lockedTextures = blank;
		inv.hiddenTextures = blank;

		Transform giftMenu = Node("Gift", ui).transform;
		// Twelve cards, days 0 to 11 inclusive. Day 0 is "Hourly" with a reward of 1, and day n is
		// "Dayn" with 5 × n, e.g. Day3 gives 15 and Day11 gives 55.
		for (int day = 0; day <= 11; day++)
		{
			GameObject card = Node(day == 0 ? "Hourly" : "Day" + day, giftMenu, typeof(CanvasGroup), typeof(Pulse));
			GiftCollect collect = card.AddComponent<GiftCollect>();
			collect.day = day;
			collect.reward = day == 0 ? 1 : 5 * day;
			collect.mainLabel = Label("Main", card.transform);
			collect.starLabel = Label("Stars", card.transform);
			collect.checkmark = Node("Check", card.transform);
		}
		Label("Streak", giftMenu, "streak");

		Transform shop = Node("Shop", ui).transform;
		// Six products. Each button node is named after the text past the last dot, e.g. an id
		// ending ".coins1" gives "coins1", while the full id goes to IAPButton.
		foreach (string id in new string[] { "com.elvonia.dive.coins1", "com.elvonia.dive.coins2", "com.elvonia.dive.coins3", "com.elvonia.dive.clams1", "com.elvonia.dive.clams2", "com.elvonia.dive.clams3" })
		{
			GameObject button = Node(id.Substring(id.LastIndexOf('.') + 1), shop);
			IAPButton iap = button.AddComponent<IAPButton>();
			iap.productID = id;
			iap.titleLabel = Label("Title", button.transform);
			iap.priceLabel = Label("Price", button.transform);
		}
		Label("Restored", shop, "restoreMessage");

		Transform doubler = Node("CoinDoubler", ui).transform;
		Transform buttons = Node("Buttons", doubler).transform;
		// Both doubler buttons sit under Buttons, and CoinDoublerMenu is added to that node after
		// them.
		Button("CoinDoublerBuy", buttons);
		Button("CoinDoublerVideo", buttons);
		buttons.gameObject.AddComponent<CoinDoublerMenu>();
		// The Timer node carries its Text, CanvasGroup and CoinDoublerUI together.
		Node("Timer", doubler, typeof(Text), typeof(CanvasGroup), typeof(CoinDoublerUI));
		Label("Description", doubler, "doubler_desc");

		// Two chest screens. Each has its own Animation with a new empty clip added under its name
		// "Open", and its own BuyCoins and BuyClams buttons for OpenTreasure to hide.
		foreach (string name in new string[] { "Unlock", "UnlockCoins" })
		{
			Transform chest = Node(name, ui).transform;
			GameObject lid = Node("Chest", chest, typeof(Animation));
			Animation animation = lid.GetComponent<Animation>();
			AnimationClip clip = new AnimationClip();
			clip.name = "Open";
			animation.AddClip(clip, clip.name);
			OpenTreasure treasure = chest.gameObject.AddComponent<OpenTreasure>();
			treasure.buttonsToHide = new GameObject[] { Button("BuyCoins", chest), Button("BuyClams", chest) };
			treasure.animationToPlay = new Animation[] { animation };
			treasure.openSound = new AudioClip("open", 1f);
			treasure.dudSound = new AudioClip("dud", 0.3f);
		}

		Transform settings = Node("Settings", ui).transform;
		foreach (string data in new string[] { "sound", "battery", "tutorial" })
		{
			// Each toggle's node name and its OnOffUI data key are the same string.
			Node(data, settings, typeof(Image)).AddComponent<OnOffUI>().data = data;
		}

		Transform cheat = Node("Cheat", ui).transform;
		Label("Cheats", cheat, "cheats");
		Label("Freebies", cheat, "freebieCount");

		// Both reward screens show the same "rewardAmount" data.
		Label("Amount", Node("RewardCoins", ui).transform, "rewardAmount");
		Node("RewardIcon", Node("RewardTheme", ui).transform, typeof(RewardIcon));
		Label("Amount", Node("RewardClams", ui).transform, "rewardAmount");
		// The RateUs glow pulses from white to blue over one second.
		PulseColor glow = Node("Glow", Node("RateUs", ui).transform, typeof(Image)).AddComponent<PulseColor>();
		glow.startColor = Color.white;
		glow.endColor = Color.blue;
		glow.duration = 1f;
		// These screens are created empty.
		foreach (string name in new string[] { "Language", "Credits", "RewardCoinDoubler", "FriendCoins" }) Node(name, ui);
		// The fade overlay starts fully transparent.
		Node("FadeOut", ui, typeof(Image), typeof(CanvasGroup), typeof(Fader)).GetComponent<CanvasGroup>().alpha = 0f;
	}
}
