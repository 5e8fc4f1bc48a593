/*
 * Builds a horizontal, draggable strip of theme icons and turns its scroll position into a
 * selection. Awake spawns one Icon per theme, spaced iconOffset apart along x. Update adds fling
 * inertia, pulls the strip back past either end and snaps it to the nearest slot. It then derives
 * the selected index from the strip's local x, sends Select messages and refreshes the buy/play
 * panel. selectedID is shared by all methods and is -1 when nothing is selected; icon indexes
 * match indexes into gameControl.themes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Inventory : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

	public bool useMoney;
	public InventoryItem[] startItems, endItems;
	public AudioClip selectSound;

	public Camera iconCamera;
	public Transform iconParent;
	public Vector3 iconBasePosition;
	public float iconOffset;
	public bool iconZoom;

	public GameObject  newGO, clamBonusGO;
	public Text scoreTheme;
	public GameObject buyGO, playGO;
	public Text itemName, buyButtonText;
	public Image buyButtonImage;
	public Sprite playSprite, buySprite, chestSprite;

	public Text characterCounter;

	public GameObject starBurst, flash;
	public Text adMessage;
	public Texture2D[] unlockedTextures, lockedTextures, hiddenTextures;

	/// <summary>
	/// maxX ends up as the x offset of the last spawned icon and bounds the right end of scrolling.
	/// </summary>
	float maxX, dragMultiplier = 0.004f;
	int selectedID = -1;
	Vector3 dragOffset;
	float lastDelta;
	bool dragging = false;

	Vector3 screenPoint;
	Vector3 offset;

	GameControl gameControl;
	Transform[] icons;

	// Use this for initialization
	void Awake () {
		gameControl = (GameControl)FindObjectOfType(typeof(GameControl));

		// create icons under the icon parent
		icons = new Transform[gameControl.themes.Length];
		int numSpawned = 0;
		foreach (Theme theme in gameControl.themes) {
			// The icon for each theme is instantiated and gets an Icon added, which receives the
			// SetPosition, Lock and Unlock messages sent next.
			Transform t = Instantiate(theme.icon, Vector3.zero, Quaternion.identity) as Transform;
			t.gameObject.AddComponent<Icon>();
			t.name = theme.id;
			t.parent = iconParent;
			Vector3 thisPos = iconBasePosition + new Vector3(numSpawned * iconOffset, 0, 0);
			t.gameObject.SendMessage("SetPosition", thisPos, SendMessageOptions.DontRequireReceiver);

			if (theme.status == "locked") {
				t.gameObject.SendMessage("Lock", lockedTextures, SendMessageOptions.DontRequireReceiver);
			} else {
				t.gameObject.SendMessage("Unlock", unlockedTextures, SendMessageOptions.DontRequireReceiver);
			}

			icons[numSpawned] = t;
			maxX = thisPos.x;
			numSpawned ++;
		}

	}

	/// <summary>
	/// Re-sends Lock or Unlock to every icon from the current theme status, so purchases made while
	/// the menu was hidden show up.
	/// </summary>
	void UpdateTextures () {
		if (icons == null) {
			return;
		}

		for (int i = 0; i < icons.Length; i++) {
			if (gameControl.themes[i].status == "locked") {
				icons[i].gameObject.SendMessage("Lock", lockedTextures, SendMessageOptions.DontRequireReceiver);
			} else {
				icons[i].gameObject.SendMessage("Unlock", unlockedTextures, SendMessageOptions.DontRequireReceiver);
			}
		}

		// refresh the selected one in case it just unlocked
		if (selectedID != -1) {
			// Lock and Unlock leave the unselected texture on, so the current selection is
			// reselected to restore its selected texture.
			icons[selectedID].gameObject.SendMessage("Select", true, SendMessageOptions.DontRequireReceiver);
		}

	}

	void ForceSelect (int i) {
		// Moves the strip so icon i sits at the selection slot. Update then picks it up as the
		// selection on the next frame. The flash shows only while a reward theme is pending.
		iconParent.localPosition = new Vector3(-i * iconOffset, 0, 0);
		if (gameControl.rewardTheme != string.Empty) {
			flash.SetActive(true);
		} else {
			flash.SetActive(false);
		}
	}


	public void ForceSelectByName (string themeName) {
		int i = 0;
		foreach (Theme t in gameControl.themes) {
			// If no theme matches, i ends equal to the theme count and the strip is placed one
			// slot past the last icon.
			if (t.id == themeName) break;
			i ++;
		}
		Debug.Log ("Force: " + i);
		iconParent.localPosition = new Vector3(-i * iconOffset, 0, 0);
	}

	public void OnBeginDrag (PointerEventData data) {
		dragging = true;

		screenPoint = iconCamera.WorldToScreenPoint(iconParent.position);
		// Keeps the gap between the grab point and the strip's origin, so the strip does not jump
		// under the finger. screenPoint.z gives the depth for the conversion.
		offset = iconParent.position - iconCamera.ScreenToWorldPoint(new Vector3(data.position.x, data.position.y, screenPoint.z));
	}

	public void OnDrag (PointerEventData data) {
		Vector3 curScreenPoint = new Vector3(data.position.x, data.position.y, screenPoint.z);
		Vector3 curPosition = iconCamera.ScreenToWorldPoint(curScreenPoint);

		// lastDelta records this event's x movement. After release it acts as the fling velocity
		// that Update decays.
		lastDelta = curPosition.x+offset.x - iconParent.position.x;
		iconParent.position = new Vector3(curPosition.x+offset.x, iconParent.position.y, iconParent.position.z);
	}

	public void OnEndDrag (PointerEventData data) {
		dragging = false;
	}
	
	public void Buy (bool useClams) {
		if (selectedID == -1) return;

		Theme t = gameControl.themes[selectedID];
		if (t.status == "locked") {
			// A locked hidden theme cannot be bought. If it names a hidden menu, that action is
			// broadcast instead. An unlocked theme is switched to.
			if (t.hidden && t.hiddenMenu != string.Empty) {
				gameControl.gameObject.BroadcastMessage("DoAction", t.hiddenMenu, SendMessageOptions.DontRequireReceiver);
			}

			if (t.hidden) return;
		
			gameControl.ThemeBuy(selectedID, useClams);
		} else {
			// select it
			gameControl.ThemeSwitch(selectedID, true);
		}
	}

	// Update is called once per frame
	void Update () {

		// drag decay
		if (!dragging) {
			// decay delta
			if (iconZoom) {
				// Each frame the fling keeps 85 percent of its speed with zoom or 91 percent
				// without, so the decay depends on frame rate.
				lastDelta += (0 - lastDelta) * 0.03f * 5;
			} else {
				lastDelta += (0 - lastDelta) * 0.03f * 3;
			}
			iconParent.position += new Vector3(lastDelta, 0, 0);

			// restore on leftmost end
			if (iconParent.position.x > 0) {
				// Past either end, 30 percent of the overshoot is removed per frame, which gives a
				// rubber-band pull back.
				iconParent.localPosition += (Vector3.zero - iconParent.localPosition) * 0.03f * 10;
			}

			// restore on rightmost end
			if (iconParent.position.x < -maxX) {
				iconParent.localPosition += (new Vector3(-maxX, iconParent.localPosition.y, iconParent.localPosition.z) - iconParent.localPosition) * 0.03f * 10;
			}

			// snap to grid when slow and 50% past a threshold
			if (Mathf.Abs(lastDelta) < 0.01f) {
				// about half way between
				int index = Mathf.FloorToInt(-(iconParent.localPosition.x - iconOffset * 0.5f) / iconOffset);
				float targetX = iconBasePosition.x - (index * iconOffset);
				// Once nearly still, the strip moves 6 percent of the way per frame toward the
				// slot for the index computed above, offset by iconBasePosition.x.
				iconParent.localPosition += (new Vector3(targetX, iconParent.localPosition.y, iconParent.localPosition.z) - iconParent.localPosition) * 0.03f * 2;
			}
		}

		// check for anything selected
		int curSelected = Mathf.FloorToInt(-(iconParent.localPosition.x - iconOffset * 0.5f) / iconOffset);
		// Icon i is selected while the strip's local x is within half an offset of -i times
		// iconOffset. For example, with offset 2 and x -3.2: -(-3.2 - 1) / 2 = 2.1, which floors
		// to 2.
		if (selectedID != curSelected) {
			// off screen?
			if (curSelected < 0 || curSelected >= icons.Length) {
				// if something is selected hide it
				if (selectedID != -1) {
					icons[selectedID].SendMessage("Select", false, SendMessageOptions.DontRequireReceiver);
					selectedID = -1;
				}
			} else {
				// within grid

				// deselect old
				if (selectedID != -1) {
					icons[selectedID].SendMessage("Select", false, SendMessageOptions.DontRequireReceiver);
				}

				// select new
				selectedID = curSelected;
				icons[selectedID].SendMessage("Select", true, SendMessageOptions.DontRequireReceiver);
				gameControl.SoundPlay(selectSound);
			}

			// update the buy/play button
			if (selectedID != -1) {
				UpdateBuyButton();
			} else {
				// With no selection the badges are hidden. The rest of the panel keeps its last
				// content.
				ShowBurst(false);
			}
		}

	}

	void ShowBurst (bool on) {
		// look for new badge
		if (on) {
			starBurst.SetActive(true);
			// A missing theme_ key counts as 1, which shows the new badge. Any other stored value
			// shows the clam bonus badge instead.
			int newFlag = PlayerPrefs.GetInt("theme_" + gameControl.themes[selectedID].id, 1);
			newGO.SetActive(newFlag == 1);
			clamBonusGO.SetActive(newFlag != 1);
		} else {
			starBurst.SetActive(false);
			newGO.SetActive(false);
			clamBonusGO.SetActive(false);
		}
	}

	void OnEnable () {
		// selectedID still holds the last selection here. Update recomputes it from the new strip
		// position next frame and refreshes the panel again if it changed.
		UpdateTextures();
		
		if (gameControl.showUpsell) {
			ForceSelect(gameControl.upsellID);
			// The upsell request is consumed, so it moves the strip only on the next opening of
			// the menu.
			gameControl.showUpsell = false;
		} else {
			ForceSelect(gameControl.themeID);
		}
		UpdateBuyButton();
	}

	// the buy/play button at the bottom-center needs updating
	void UpdateBuyButton () {
		if (selectedID == -1) return;

		Theme t = gameControl.themes[selectedID];

		itemName.text = eTranslate.Translate(t.title);
		string bestText = string.Empty;
		// The best score line appears only when a non-zero score is stored for this theme.
		if (PlayerPrefs.GetInt("bestScore_" + gameControl.themes[selectedID].id, 0) != 0) {
			bestText = eTranslate.Translate("best") + ": " +  PlayerPrefs.GetInt("bestScore_" + gameControl.themes[selectedID].id, 0);
		}
		scoreTheme.text = bestText;
		scoreTheme.font = eTranslate.activeFont;

		int newFlag = PlayerPrefs.GetInt("theme_" + gameControl.themes[selectedID].id, 1);
		Color c = itemName.color;

		// The store price is looked up by prefixing the theme's storeKitID. A result of "n/a"
		// marks it as unavailable for purchase.
		string storeKitPrice = eIAP.GetPrice("com.elvonia.Dive." + gameControl.themes[selectedID].storeKitID);

		if (t.hidden) {
			// replace with message
			if (t.collect != string.Empty) {
				string totalCollected = gameControl.GetData(t.collect);
				// Collect themes show progress. A stored count of "0" gives the find message; any
				// other value gives found X of specialsRequired.
				if (totalCollected == "0") {
					adMessage.text = eTranslate.Translate("find") + " " + gameControl.specialsRequired + " " + eTranslate.Translate(t.collect);
				} else {
					adMessage.text = eTranslate.Translate("found") + " " + totalCollected + "/" + gameControl.specialsRequired + " " + eTranslate.Translate(t.collect);
				}
			} else {
				adMessage.text = eTranslate.Translate(t.hiddenMessage);
			}
		} else {
			adMessage.text = string.Empty;
		}
		adMessage.font = eTranslate.activeFont;

		// locked paid theme vs unlocked / free theme
		if (t.status == "locked" && (t.hidden || storeKitPrice == "n/a" || !eIAP.ready)) {
			// not purchasable: buy icon
			// grey theme name
			buyGO.SetActive(false);
			playGO.SetActive(true);
			buyButtonImage.gameObject.SetActive(true);
			buyButtonImage.sprite = buySprite;
			buyButtonImage.color = gameControl.buttonForeground;
			itemName.color = new Color(c.r, c.g, c.b, 0.5f);
		} else if (t.status == "locked") {
			// paid - purchasable
			// show price
			// grey theme name
			buyGO.SetActive(true);
			playGO.SetActive(false);
			buyButtonImage.gameObject.SetActive(false);
			buyButtonText.gameObject.SetActive(true);
			buyButtonText.text = storeKitPrice;
			itemName.color = new Color(c.r, c.g, c.b, 0.5f);
		} else {
			// play
			// normal theme name
			buyGO.SetActive(false);
			playGO.SetActive(true);
			buyButtonText.gameObject.SetActive(false);
			buyButtonImage.gameObject.SetActive(true);
			itemName.color = new Color(c.r, c.g, c.b, 1.0f);
			buyButtonImage.sprite = playSprite;
			buyButtonImage.color = gameControl.buttonForeground;
		}

		
		// unlocked a new theme?
		if (gameControl.themes[selectedID].id == gameControl.rewardTheme) {
			// When the selected theme is the pending reward theme, its icon is unlocked and spun
			// up.
			ShowBurst(true);
			icons[selectedID].SendMessage("Unlock", unlockedTextures, SendMessageOptions.DontRequireReceiver);
			icons[selectedID].SendMessage("Turbo", SendMessageOptions.DontRequireReceiver);
		} else {
			ShowBurst(false);
		}
	}
}
