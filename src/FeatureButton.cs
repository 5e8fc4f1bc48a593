/*
 * Runs a game action when a feature button is clicked, picking the action by the button object's
 * own name and calling the GameControl found once in Awake. OnEnableOLD holds a per-name rule set
 * that dims and locks the button when its feature is not currently available.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeatureButton : MonoBehaviour {

	CanvasGroup button;
	GameControl gameControl;
	
	void Awake() {
		gameControl = FindObjectOfType(typeof(GameControl)) as GameControl;
		button = GetComponent<CanvasGroup>();
	}
	
	public void ActivateFeature() {
		// Matching is on the GameObject name, so renaming the object in the scene changes which
		// action runs; any other name does nothing.
		switch (transform.name) {
			case "OpenChest":
				gameControl.OpenChest();
				break;

			case "GoFishing":
				gameControl.GoFishing();
				break;
			
			default:
				break;
		}
	}
	
	void OnEnableOLD() { // Turned Off: Now controlled by Feature Control
		
		var enable = true;

		switch (transform.name) {
			case "OpenChest":
				// The chest stays enabled only while the timer text reads exactly "0:00".
				if (eBonusTimer.MinutesToGo() != "0:00") {
					enable = false;
				}
				break;
				
			case "GoFishing":
				if (gameControl.coins < 100) {
					enable = false;
				}
				break;
				
			case "WatchVideo":
				if (!eAds.VideoIsReady()) {
					enable = false;	
				}
				break;
			
			case "CoinDoubler":
				if (gameControl.coinDoubler || !eIAP.ready) {
					enable = false;	
				}
				break;		
				
			case "Promo":
				if (!ePromo.ready) {
					enable = false;	
					// Unlike the other cases, Promo also hides the whole object as well as dimming
					// it.
					gameObject.SetActive(false);
				}
				break;		
			
			case "RateUs":
				//no reason to disable, this will be pulsing
				break;		
			
			default:
				break;
		}

		// A disabled button is locked and drawn at half opacity.
		if (enable) {
			button.interactable = true;
			button.alpha = 1f;
		} else {
			button.interactable = false;
			button.alpha = .50f;
		}
	}
}
