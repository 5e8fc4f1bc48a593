using UnityEngine;
using UnityEngine.UI;

public class GiftButton : MonoBehaviour {

	public GameObject badgeGO;
	Text badgeText;
	Pulse pulse;

	// Use this for initialization
	void Awake () {
		badgeText = badgeGO.GetComponentInChildren<Text>();
		pulse = GetComponent<Pulse>();
	}
	
	// check to see if any gift bonuses are ready to collect
	// if so show badge with number
	void UpdateBadge () {
		// The badge shows the count itself, e.g. 2 ready bonuses gives "2"; at zero the scale is
		// reset because Pulse may have left it enlarged.
		int count = eGift.BonusesReady();

		if (count > 0) {
			// there's a gift ready!
			badgeGO.SetActive(true);
			badgeText.text = "" + count;
			pulse.enabled = true;
		} else {
			badgeGO.SetActive(false);
			pulse.enabled = false;
			// Pulse is turned off, so without this the button could stay stuck at a pulsed size.
			transform.localScale = Vector3.one;
		}
	}

	void OnEnable () {
		// call later in case we're offline, it can take a moment to sync bonuses data
		Invoke("UpdateBadge", 0.1f);
	}
}
