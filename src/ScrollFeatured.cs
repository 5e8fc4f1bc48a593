/*
 * Picks one button in a horizontal scroll strip to feature and scrolls the content so that button
 * is in view. ActiveState gives each button one of three states: active, visible (dimmed and not
 * interactable) or hidden (deactivated). The states are refreshed once per second while the strip
 * is enabled. On each enable or resume, the lists are rebuilt and a random active button is
 * chosen, then overridden by any ready feature, each override skipped when it matches lastFeature.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScrollFeatured : MonoBehaviour
{
	ScrollRect scrollRect;
	RectTransform scrollContent;
	Vector3 lastPos;
	Vector3 targetPosition;
	float target;
	[HideInInspector] public List<Transform> buttons;
	[HideInInspector] public List<Transform> activeButtons;
	[HideInInspector] public List<Transform> visibleButtons;
	/// <summary>
	/// Scroll x for feature index i is start - (i+1)*increment; with the defaults, index 0 gives
	/// 990 and index 2 gives 630.
	/// </summary>
	public float start = 1170f;
	public float increment = 180f;
	GameControl gameControl;
	string lastFeature = string.Empty;
	
	void Awake()
	{
		gameControl = FindObjectOfType<GameControl>();
		scrollRect = GetComponent<ScrollRect>();
		if(scrollRect)
		{
			scrollContent = scrollRect.content;
		}
		// Requires a ScrollRect with content; buttons keeps the content's children in hierarchy
		// order.
		foreach(Transform child in scrollContent.transform)
		{
			buttons.Add(child);
		}
	}
	
	void CheckButtons()
	{
		for(int i=0 ; i<buttons.Count ; i++)
		{
			ActiveState(buttons[i]);
		}
	}

	void OnDisable()
	{
		CancelInvoke("CheckButtons");
	}

	void OnEnable()
	{
		CancelInvoke("CheckButtons");
		// Cancelling first keeps a single CheckButtons schedule across enable cycles.
		InvokeRepeating("CheckButtons", 1.0f, 1.0f);

		visibleButtons.Clear();
		activeButtons.Clear();
		for(int i=0 ; i<buttons.Count ; i++)
		{
			string activeState = ActiveState(buttons[i]);
			if(activeState != "hidden")
			{
				visibleButtons.Add(buttons[i]);
				if(activeState == "active")
				{
					activeButtons.Add(buttons[i]);
				}
			}
		}

		// Needs at least one active button; Random.Range with ints excludes the upper bound.
		int featureIndex = Random.Range(0, activeButtons.Count);
		string choice = activeButtons[featureIndex].name;

		// Later checks overwrite earlier ones, so OpenChest outranks GoFishing, FreeClams, Quests
		// and the one-in-five WatchVideo pick.
		if(lastFeature != "WatchVideo" && eAds.VideoIsReady() && Random.Range(0,5) == 0)
		{
			choice = "WatchVideo";
		}

		if(lastFeature != "Quests" && eQuests.canCollect)
		{
			choice = "Quests";
		}

		if(lastFeature != "FreeClams")
		{
			if(eGift.SecondsUntilHourBonusReady() == "00:00" || eGift.dayReady)
			{
				choice = "FreeClams";
			}
		}

		if(lastFeature != "GoFishing")
		{
			if(gameControl.coins >= 100)
			{
				choice = "GoFishing";
			}
		}

		if(lastFeature != "OpenChest")
		{
			if(eBonusTimer.MinutesToGo() == "0:00")
			{
				choice = "OpenChest";
			}
		}

		if(choice != string.Empty)
		{
			lastFeature = choice;
			// featureIndex switches from an activeButtons index to a visibleButtons index; if the
			// chosen name is not visible, the random index stays.
			for(int i=0 ; i<visibleButtons.Count ; i++)
			{
				if(visibleButtons[i].name == choice)
				{
					featureIndex = i;
					break;
				}
			}
		}

		float newX = start - ((featureIndex+1) * increment);
		scrollContent.localPosition = new Vector3(newX, scrollContent.localPosition.y, scrollContent.localPosition.z);
	}
	
	string ActiveState(Transform button)
	{
		string state = "active";

		switch(button.name)
		{
			case "Quests":
				// active
				break;

			case "OpenChest":
				if(eBonusTimer.MinutesToGo() != "0:00")
				{
					state = "visible";
				}
				break;

			case "GoFishing":
				// GoFishing is dimmed only when neither coins nor clams suffice, although OnEnable
				// features it only on coins.
				if(gameControl.coins < 100 && gameControl.clams < 10)
				{
					state = "visible";
				}
				break;

			case "WatchVideo":
				if(!eAds.VideoIsReady())
				{
					state = "visible";
				}
				break;

			case "CoinDoubler":
				if(gameControl.coinDoublerUnlocked)
				{
					state = "hidden";
				}
				break;

			case "Shop":
			case "Upsell":
				if(!eIAP.ready)
				{
					state = "hidden";
				}
				break;

			case "Promo":
				if(!ePromo.ready)
				{
					state = "hidden";
				}
				break;

			default:
				break;
		}

		if(state == "hidden")
		{
			button.gameObject.SetActive(false);
		}
		else
		{
			button.gameObject.SetActive(true);
		}

		// Each button needs a CanvasGroup; visible buttons show at half alpha and ignore input.
		CanvasGroup canvasGroup = button.transform.GetComponent<CanvasGroup>();
		if(state == "visible")
		{
			canvasGroup.interactable = false;
			canvasGroup.alpha = 0.5f;
		}
		else
		{
			canvasGroup.interactable = true;
			canvasGroup.alpha = 1.0f;
		}

		return state;
	}

	void OnApplicationPause(bool isPaused)
	{
		// On resume, the feature is picked again and the strip is repositioned.
		if(!isPaused)
		{
			OnEnable();
		}
	}

}
