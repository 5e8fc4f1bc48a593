using UnityEngine;
using UnityEngine.UI;

public class GiftCollect : MonoBehaviour {

	// set to 0 for hourly, else the day number
	public int day = 1;

	// amount to collect
	public int reward = 10;

	// labels to update
	public Text mainLabel;
	public Text starLabel;

	// checkmark gameobject, only for daily
	public GameObject checkmark;

	Pulse pulse;
	GameControl gameControl;
	CanvasGroup canvasGroup;

	// Use this for initialization
	void Start () {
		canvasGroup = GetComponent<CanvasGroup>();
		gameControl = FindObjectOfType<GameControl>();
		starLabel.text = "+" + reward;
		pulse = GetComponent<Pulse>();

		// check every second for status for hourly
		if (day == 0) InvokeRepeating("UpdateHourly", 0.0f, 1.0f);
	}

	// label shows countdown or FREE CLAM
	void UpdateHourly () {
		string time = eGift.SecondsUntilHourBonusReady();
		
		// "00:00" is the ready marker; any other string is shown as the remaining time.
		if (time == "00:00") {
			mainLabel.text = eTranslate.Translate("free");
			pulse.enabled = true;
			canvasGroup.alpha = 1.0f;
		}
		else {
			mainLabel.text = time;
			pulse.enabled = false;
			// Reset the scale left by Pulse, and dim the card to half alpha while it waits.
			transform.localScale = Vector3.one;
			canvasGroup.alpha = 0.5f;
		}
		
		mainLabel.font = eTranslate.activeFont;		
	}

	void UpdateDaily () {
		// ignore if no pulser
		if (pulse == null) return;

		// hide pulse and unset scale
		pulse.enabled = false;
		starLabel.gameObject.SetActive(true);
		checkmark.SetActive(false);
		transform.localScale = Vector3.one;

		mainLabel.text = eTranslate.Translate("day") + " " + day;
		
		// Days past 10 all show "+", matching the clamp to 11 below, so a single card covers day
		// 11 and later.
		if (day > 10) mainLabel.text = eTranslate.Translate("day") + " +";
	
		// pulse if its the right day
		if (day == Mathf.Clamp(eGift.day, 0, 11)  
		    && eGift.dayReady) {
			pulse.enabled = true;
			canvasGroup.alpha = 1.0f;
		} else if (day < eGift.day) {
			// collected
			canvasGroup.alpha = 1.0f;
			starLabel.gameObject.SetActive(false);
			checkmark.SetActive(true);
		} else {
			canvasGroup.alpha = 0.5f;
		}
		
		mainLabel.font = eTranslate.activeFont;
	}

	// label shows day number or +
	void OnEnable () {
		starLabel.text = "+" + reward;
		if (day == 0) {
			checkmark.SetActive(false);
			return;
		}
		// Delayed slightly so the gift data can settle before the card reads it.
		Invoke ("UpdateDaily", 0.01f);
	}

	// attempt to collect clams for this card
	public void Collect() {
		// Collect repeats the readiness checks, so a stale or early press redeems nothing.
		if (day == 0) {
			string time = eGift.SecondsUntilHourBonusReady();
			if (time == "00:00") {
				// ready to redeem!
				eGift.RedeemBonus("hour");
				gameControl.ClaimClams(reward);
			}
		} else {
			if (day == Mathf.Clamp(eGift.day, 0, 11) && eGift.dayReady) {
				eGift.RedeemBonus("day");
				gameControl.ClaimClams(reward);
			}
		}
	}
}
