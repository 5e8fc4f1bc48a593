/*
 * Shows one child feature button at a time, chosen by the string in gameControl.feature, and
 * pulses this object's scale while its Button is clickable. Awake collects and hides every child.
 * OnEnable, which UpdateUI simply reruns, hides the previous choice, finds the new one by name and
 * shows it. If no child has that name, it falls back to a child named MoreGames.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FeatureControl : MonoBehaviour {

	[HideInInspector]
	public List<Transform> featureButtons;

	GameControl gameControl;
	Transform activeFeature;
	Button button;
	float pulseDelta = .05f;
	float pulseSpeed = 3;
	
	void Awake() {
		gameControl = FindObjectOfType(typeof(GameControl)) as GameControl;
		// Children are hidden here so that only Show ever reveals one of them.
		foreach (Transform child in transform) {
			featureButtons.Add(child);
			child.gameObject.SetActive(false);
		}
		
		button = gameObject.GetComponent<Button>();
	}
	
	void Update() {
		if (button == null) {
			return;	
		}
		if (button.interactable) {
			// With pulseDelta .05 the scale swings between 0.90 and 1.00, one cycle about every
			// 2.1 seconds of real time, so pausing timeScale does not stop it.
			var scale = 1f - pulseDelta + Mathf.Sin(Time.realtimeSinceStartup * pulseSpeed) * pulseDelta;
			transform.localScale = new Vector3(scale, scale, scale);	
		} else {
			transform.localScale = Vector3.one;	
		}
	}
	
	void OnEnable() { //happens after Awake each time this object is disabled and re-enabled
		if (gameControl == null) {
			return;	
		}
		Show(gameControl.feature);
	}
	
	void UpdateUI() {
		OnEnable();	
	}
	
	void Show(string whichFeature) { // called on enable and when the feature changes
	
		if (activeFeature) {
			activeFeature.gameObject.SetActive(false);
		}
		
		activeFeature = GetTransform(whichFeature);
		
		// This is null only when neither the name nor MoreGames matches. The old feature is
		// already hidden, so nothing is shown.
		if (activeFeature == null) {
			return;	
		}
		
		if (whichFeature == "PromoActive") { 
			ePromo.fresh = false;
		}
		
		activeFeature.gameObject.SetActive(true);

		if (button) {
			// This is a substring test, so "PromoActive" makes the Button clickable while "Promo"
			// does not.
			if (whichFeature.IndexOf("Active") != -1) { //if it's an Active status
				button.interactable = true;		
			} else {
				button.interactable = false;		
			}
		}
		

	}
	
	Transform GetTransform(string thisMenu) {
		Transform menu = null;
		
		// Returns the first child whose name matches exactly.
		foreach (Transform thisMenuTransform in featureButtons) {
			if (thisMenuTransform.name == thisMenu) {
				menu = thisMenuTransform;
				break;
			}
		}

		// Error handling
		if (menu == null) {
			Debug.LogWarning("No featureButton for: " + thisMenu);
			thisMenu = "MoreGames";
			foreach (Transform thisMenuTransform in featureButtons) {
				if (thisMenuTransform.name == thisMenu) {
					menu = thisMenuTransform;
					break;
				}
			}
		}
		
		return menu;

	}
}
