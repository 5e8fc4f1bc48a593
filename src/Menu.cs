/*
 * Shows one named child panel at a time and routes UI button actions to GameControl and the static
 * services. Awake gathers the children into menus, leaving Title and Game active and hiding the
 * rest. MenuShow hides the current panel, activates the named one and pushes only Title and
 * GameOver onto history. MenuBack pops that history to go back, or quits when leaving Title or
 * GameOver, and Escape, Pause or Return trigger it from Update. Button sounds pair a press clip
 * with a release clip that waits for the press clip to finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
	public AudioClip soundPress;
	public AudioClip soundRelease;
	/// <summary>
	/// Child panels in hierarchy order, filled by Awake; MenuTransform searches this list by name.
	/// </summary>
	[HideInInspector] public List<Transform> menus;

	/// <summary>
	/// Name of the shown panel; string.Empty means none is shown, which MenuHide sets.
	/// </summary>
	string currentMenu = string.Empty;
	string returnMenu = string.Empty;
	GameControl gameControl;
	bool ready = true;
	float hideTimer = 10;
	/// <summary>
	/// Real time at which the last press clip ends; PlayButtonRelease waits until then.
	/// </summary>
	float soundTimer = 0;
	/// <summary>
	/// Stack of panel names used by MenuBack; MenuShow pushes only Title and GameOver, so the same
	/// name can appear more than once.
	/// </summary>
	ArrayList history = new ArrayList();
	/// <summary>
	/// Set when a replay is primed; the next MenuShow starts the recording and clears it.
	/// </summary>
	bool replayWanted = false;

	void Update()
	{
		// Any of these keys acts as Back; with nothing shown it opens Main instead.
		if(Input.GetKeyDown("escape") || Input.GetKeyDown(KeyCode.Pause) || Input.GetKeyDown(KeyCode.Return))
		{
			if(currentMenu == "Main")
			{
				// do nothing, a Back event will be signaled
			}
			else if(currentMenu == string.Empty)
			{
				MenuShow("Main");
			}
			else
			{
				MenuBack();
			}
		}
	}

	void Awake()
	{
		// Every child is registered; only Title and Game start active, and Title becomes the
		// current panel and the first history entry.
		foreach(Transform child in transform)
		{
			menus.Add(child);
			
			if(child.name == "Title")
			{
				child.gameObject.SetActive(true);
				currentMenu = "Title";

				history.Add(currentMenu);
			}
			else if(child.name == "Game")
			{
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
		gameControl = FindObjectOfType(typeof(GameControl)) as GameControl;
	}

	public void PlayButtonPressRelease()
	{
		gameControl.SoundPlay(soundPress);
		
		// The release clip follows after the full length of the press clip.
		Invoke("PlayButtonReleaseNow", soundPress.length);
	}
	
	public void PlayButtonPress()
	{
		gameControl.SoundPlay(soundPress);
		
		// Press time plus clip length, so a quick release waits for the press clip to end.
		soundTimer = Time.realtimeSinceStartup + soundPress.length;
	}
	
	public void PlayButtonRelease()
	{
		// Example: a 0.3 s press clip released 0.1 s after the press leaves 0.2 s, so the release
		// clip is delayed 0.2 s; with no earlier press soundTimer is 0 and it plays at once.
		float secondsToGo = soundTimer - Time.realtimeSinceStartup;
		
		if(secondsToGo > 0)
		{
			Invoke("PlayButtonReleaseNow", secondsToGo);
		}
		else
		{
			PlayButtonReleaseNow();
		}
	}
	
	void PlayButtonReleaseNow()
	{
		gameControl.SoundPlay(soundRelease);
	}
	
	
	
	
	
	public void DoAction(string action)
	{
		// Any pending ShowMain invoke is cancelled before the action is handled.
		CancelInvoke("ShowMain");
		
		if(action == "CoinDoublerBuy")
		{
			if(!gameControl.coinDoublerUnlocked)
			{
				gameControl.StoreBuy("com.elvonia.Dive.CoinDoubler", false);
			}
		}
		else if(action == "FreeCoins")
		{
			gameControl.VideoShow("videoCoins");
		}
		else if(action == "CoinDoublerVideo")
		{
			gameControl.VideoShow("videoDoubler");
		}
		else if(action == "Twitter")
		{
			gameControl.Twitter();
		}
		else if(action == "Facebook")
		{
			gameControl.Facebook();
		}
		else if(action == "Replay")
		{
			// Toggles replay: a primed replay stops recording; otherwise it is primed and
			// recording waits for the next MenuShow through replayWanted.
			if(eReplay.isPrimed)
			{
				eReplay.StopRecording();
				replayWanted = false;
			}
			else
			{
				replayWanted = true;
				gameControl.FeatureVideoCheck();
				eReplay.Prime();
			}
			// The UI is refreshed half a second later by DelayedRefreshUICR.
			StartCoroutine("DelayedRefreshUICR");
		}
		else if(action == "BatteryToggle")
		{
			gameControl.BatteryToggle();
		}
		else if(action == "TutorialYes")
		{
			MenuShow("Tutorial");
			gameControl.GameStart();
		}
		else if(action == "TutorialNo" || action == "TutorialDone")
		{
			MenuShow("Main");
			gameControl.TutorialDone();
		}
		else if(action == "Share")
		{
		}
		else if(action == "Restore")
		{
			gameControl.StoreRestore();
		}
		else if(action == "Feature")
		{
			gameControl.FeatureShow();
		}
		else if(action == "Leaderboard")
		{
			eSocial.ShowUI();
		}
		else if(action == "Achievements")
		{
			eSocial.ShowAchievementsUI();
		}
		else if(action == "Quests")
		{
			eQuests.ViewQuests();
		}
		else if(action == "Start")
		{
			// Starting only works from the title or demo state; otherwise the action does nothing.
			if(gameControl.state == "title" || gameControl.state == "demo")
			{
				MenuShow("Instructs");
				gameControl.GameStart();
			}
		}
		else if(action == "HowToDone")
		{
			gameControl.GameStart();
		}
		else if(action == "QuickStart" || action == "Restart")
		{
			StartCoroutine("RestartCR");
		}
		else if(action == "Back")
		{
			if(currentMenu == string.Empty)
			{
				MenuShow("Main");
			}
			else
			{
				MenuBack();
			}
		}
		else if(action == "Reward")
		{
			gameControl.Reward();
		}
		else if(action == "CheatReward")
		{
			eBonusTimer.Ready();
		}
		else if(action == "CheatFreebie")
		{
			gameControl.CheatFreebieIncr(1);
		}
		else if(action == "CheatClear")
		{
			gameControl.CheatClearAll();
		}
		else if(action == "CheatCoins")
		{
			gameControl.AddCoin(100);
		}
		else if(action == "CheatClams")
		{
			gameControl.AddClam(100);
		}
		else if(action == "CheatToggle")
		{
			gameControl.CheatToggle();
		}
		else if(action == "SoundToggle")
		{
			gameControl.SoundToggle();
		}
		else if(action == "TutorialToggle")
		{
			gameControl.TutorialToggle();
		}
		else if(action == "Language" ||
				action == "TutorialQuestion" ||
				action == "Tutorial" ||
				action == "Main" ||
				action == "Credits" ||
				action == "UnlockCoins" ||
				action == "RewardCoins" ||
				action == "RewardTheme" ||
				action == "Unlock" ||
				action == "Crash" ||
				action == "Inventory" ||
				action == "RewardClams" ||
				action == "Gift" ||
				action == "RateUs" ||
				action == "CoinDoubler" ||
				action == "RewardCoinDoubler" ||
				action == "Shop")
		{
			// Each of these actions opens the panel of the same name.
			MenuShow(action);
		}
		else if(action == "Settings")
		{
			MenuShow(action);
		}
		else if(action == "MoreGames")
		{
			// Holding C or a face-down device opens the Cheat panel instead of MoreGames.
			if(Input.GetKey(KeyCode.C))
			{
				MenuShow("Cheat");
			}
			else if(Input.deviceOrientation == DeviceOrientation.FaceDown)
			{
				MenuShow("Cheat");
			}
			else
			{
				gameControl.MoreGames();
			}
		}
		else if(
				action == "English" ||
				action == "Italian" ||
				action == "German" ||
				action == "French" ||
				action == "Spanish" ||
				action == "Portuguese" ||
				action == "Russian" ||
				action == "Japanese" ||
				action == "ChineseSimplified" ||
				action == "ChineseTraditional" ||
				action == "Korean" ||
				action == "Hindi" ||
				action == "Arabic" ||
				action == "Turkish")
		{
			// The action string is the language name itself; Settings is shown again afterwards.
			eTranslate.ChangeLanguage(action);
			MenuShow("Settings");
		}
		else if(action == "GameOver")
		{
			gameControl.FeatureChoose();
			MenuShow(action);
		}
		else if(action == "FriendInvite")
		{
			MenuShow("FriendCoins");
		}
		else if(action == "FriendCoins")
		{
			gameControl.UpdateCharacterRewardIcon();
			MenuShow(action);
		}
		else if(action == "GoPromo")
		{
			ePromo.Download();
		}
		else if(action == "Rating")
		{
			eRating.Show();
			MenuShow("GameOver");
		}
		else if(action == "InventoryUpsell")
		{
			gameControl.ShowUpsell();
		}
		else if(action == "BuyUpsell")
		{
			gameControl.BuyUpsell();
		}
		else if(action == "OpenChest")
		{
			gameControl.OpenChest();
		}
		else if(action == "GoFishing")
		{
			gameControl.GoFishing();
		}
		else
		{
			// Any action not matched above restarts the game through RestartCR.
			StartCoroutine("RestartCR");
		}
    }
	
	IEnumerator DelayedRefreshUICR()
	{
		float done = Time.realtimeSinceStartup + 0.5f;
		// Waiting on realtimeSinceStartup keeps the delay at 0.5 s even when Time.timeScale is 0
		// or changed.
		while(Time.realtimeSinceStartup < done)
		{
			yield return null;
		}

		gameControl.RefreshUI();
	}

	/// <summary>
	/// Hides the banner, shows FadeOut, waits 0.75 s of real time, reloads the game, waits another
	/// 0.2 s and then shows Title, which also pushes Title onto history.
	/// </summary>
	IEnumerator RestartCR()
	{
		eAds.BannerShow(false);
		MenuShow("FadeOut");
		float done = Time.realtimeSinceStartup + 0.75f;
		while(Time.realtimeSinceStartup < done)
		{
			yield return null;
		}
		
		gameControl.GameReload();
		done = Time.realtimeSinceStartup + 0.2f;
		while(Time.realtimeSinceStartup < done)
		{
			yield return null;
		}
		MenuShow("Title");
	}
	
	/// <summary>
	/// Hides the current panel and shows the popped history entry, or GameOver when history is
	/// empty, without the quit or FeatureChoose steps of MenuBack.
	/// </summary>
	void MenuBackORig()
	{
		MenuTransform(currentMenu).gameObject.SetActive(false);
		
		if(history.Count > 0)
		{
			currentMenu = string.Empty+history[history.Count-1];
			history.RemoveAt(history.Count-1);
		}
		else
		{
			currentMenu = "GameOver";
		}

		MenuTransform(currentMenu).gameObject.SetActive(true);
	}
    
    void MenuBack()
    {
		// GameOver is the target when history is empty; otherwise the top entry is popped, even
		// when the code then quits.
		string newMenu = "GameOver";
		if(history.Count > 0)
		{
			newMenu = string.Empty+history[history.Count-1];
			history.RemoveAt(history.Count-1);
		}
		Debug.Log("currentMenu: "+currentMenu+", newMenu: "+newMenu);

		// Back from Title or GameOver quits the game instead of changing panel.
		if(currentMenu == "GameOver" || currentMenu == "Title")
		{
			gameControl.QuitGame();
		}
		else
		{
			if(newMenu == "GameOver")
			{
				gameControl.FeatureChoose();
			}

			// The panel is only re-shown when it differs. Example: going from Title to Main leaves
			// history [Title]; Back pops Title and MenuShow pushes it again, so history is [Title]
			// once more.
			if(newMenu != currentMenu)
			{
				MenuShow(newMenu);
			}
        }
    }

	void MenuHide()
	{
		if(currentMenu != string.Empty)
		{
			MenuTransform(currentMenu).gameObject.SetActive(false);
		}
		// Clearing history too means a later MenuBack finds it empty and goes to GameOver.
		currentMenu = string.Empty;
		history.Clear();
	}
	
	void MenuShow(string newMenu)
	{
		eAnalytics.ScreenVisit(newMenu);

		if(replayWanted)
		{
			eReplay.StartRecording();
			replayWanted = false;
		}

		// With currentMenu empty, MenuTransform falls back to Title, so the Title panel is the one
		// hidden here.
		MenuTransform(currentMenu).gameObject.SetActive(false);
		currentMenu = newMenu;
		
		// Only these two panels become Back targets; Back from any other panel returns to the last
		// of them.
		if(currentMenu == "Title" || currentMenu == "GameOver")
		{
			history.Add(currentMenu);
		}
		
		MenuTransform(currentMenu).gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Returns the first panel in menus whose name matches; on a miss it logs a warning and returns
	/// the Title panel, or null if Title is missing too.
	/// </summary>
	Transform MenuTransform(string thisMenu)
	{
		Transform target = null;
		
		// look for any active menu objects with a matching name
		foreach(Transform menu in menus)
		{
			if(menu.name == thisMenu)
			{
				target = menu;
				break;
			}
		}
		
		if(target == null)
		{
			Debug.LogWarning("No menu for: "+thisMenu);
			thisMenu = "Title";
			
			// look for any active menu objects with a matching name
			foreach(Transform menu in menus)
			{
				if(menu.name == thisMenu)
				{
					target = menu;
					break;
				}
			}
		}
		
		return target;
	}
	
	void ClearMenuHistory()
	{
		// Replaces history with a new empty list rather than clearing the old one.
		history = new ArrayList();
	}
}
