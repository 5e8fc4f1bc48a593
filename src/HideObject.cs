using UnityEngine;

/// <summary>
/// Shows objectToHide when the named GameControl data equals "on", hides it otherwise; reverse
/// flips both cases.
/// </summary>
public class HideObject : MonoBehaviour {

	// data def for GameControl in format data-datatype=value
	// eg 'music-bool=on', 'gameover-string!=none'

	// object to show/hide
	public GameObject objectToHide;

	// reverse
	public bool reverse;

	// data is stored in the gameControl
	GameControl gameControl;

    public string data;

	void Awake () {
		gameControl = (GameControl)FindObjectOfType(typeof(GameControl));
	}
	
	void OnEnable () {
        // Guards the case where no GameControl exists in the scene.
        if (gameControl == null) return;

        if (gameControl.GetData(data) == "on") {
			objectToHide.SetActive(!reverse);
		} else {
			objectToHide.SetActive(reverse);
		}
	}

	/// <summary>
	/// Message entry point, so a UpdateUI broadcast reapplies the rule.
	/// </summary>
	void UpdateUI () {
		OnEnable();
	}
	
}
