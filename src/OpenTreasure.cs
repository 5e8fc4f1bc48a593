/*
 * Opens a treasure chest for 100 coins or 10 clams: it hides the buy buttons, plays the chest
 * animations and sound, and after secondsBeforeNextMenu calls GameControl.Reward. Each enable
 * resets the animations to their first frame, shows the buttons again and makes each buy button
 * interactable only when its price can be paid.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenTreasure : MonoBehaviour
{
	public GameObject[] buttonsToHide;
	public Animation[] animationToPlay;
	public AudioClip openSound;
	public AudioClip dudSound;
	public float secondsBeforeNextMenu = 3.0f;
	GameControl gameControl;
	bool busy = false;

	void Awake()
	{
		gameControl = FindObjectOfType(typeof(GameControl)) as GameControl;
	}

	/// <summary>
	/// Any paymentType other than "coins" is charged in clams; with too little money only dudSound
	/// plays, if one is set.
	/// </summary>
	public void CheckOpen(string paymentType = "coins")
	{
		bool readyToOpen = false;

		if(paymentType == "coins")
		{
			if(gameControl.coins >= 100)
			{
				gameControl.AddCoin(-100);
				readyToOpen = true;
			}
		}
		else // paymentType == "clams"
		{
			if(gameControl.clams >= 10)
			{
				gameControl.AddClam(-10);
				readyToOpen = true;
			}
		}
		
		if(readyToOpen)
		{
			Open();
		}
		
		else if(dudSound)
		{
			// oops
			gameControl.SoundPlay(dudSound);
		}
	}

	void Open()
	{
		if(busy)
		{
			return;
		}

		gameControl.RefreshUI();

		// Tracking, the quest count and the busy lock apply only when reward is not "character";
		// busy is cleared by NextMenu or the next enable.
		if(gameControl.reward != "character")
		{
			eTracker.IncrInt("chests_unlocked", 1);
			eQuests.IncrementEvent("CHEST_CRASHER_EVENT_ID", 1);	// Chest Crasher (total)

			busy = true;
		}

		foreach(GameObject thisGameObject in buttonsToHide)
		{
			thisGameObject.SetActive(false);
		}

		foreach (Animation thisAnimation in animationToPlay)
		{
			thisAnimation.Play();
		}

		if(openSound)
		{
			gameControl.SoundPlay(openSound);
		}

		// start a countdown
		Invoke("NextMenu", secondsBeforeNextMenu);
	}
	
	public void NextMenu()
	{
		gameControl.Reward();
		busy = false;
	}
	
	void OnEnable()
	{
		busy = false;

		foreach(GameObject thisGameObject in buttonsToHide)
		{
			thisGameObject.SetActive(true);

			if(thisGameObject.name == "BuyCoins")
			{
				thisGameObject.GetComponent<Button>().interactable = (gameControl.coins >= 100);
			}
			if(thisGameObject.name == "BuyClams")
			{
				thisGameObject.GetComponent<Button>().interactable = (gameControl.clams >= 10);
			}
		}

		foreach (Animation thisAnimation in animationToPlay)
		{
			// Samples each clip at time 0 with its state briefly enabled, which resets the pose
			// without playing the clip.
			AnimationState thisState = thisAnimation[thisAnimation.clip.name];
	        thisState.enabled = true;
	        thisState.weight = 1f;
	        thisState.normalizedTime = 0f;
	        thisAnimation.Sample();
	        thisState.enabled = false;
		}
	}
}
