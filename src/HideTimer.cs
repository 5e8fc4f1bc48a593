using UnityEngine;

/// <summary>
/// On enable, "hide" objects turn on and "show" objects turn off; after their delays each set
/// flips. A delay of 0 never flips.
/// </summary>
public class HideTimer : MonoBehaviour {

	// show and hide gameobjects over time
	
	// objects to toggle
	public GameObject[] hide;
	public GameObject[] show;
	
	// if > 0 then turn off after a time
	public float hideAfterSeconds;
	
	// show the alt gameobjects after a while
	public float showAfterSeconds = 10;
	
	void OnEnable () {
		// show/hide
		foreach (GameObject go in hide) { go.SetActive(true); }
		if (hideAfterSeconds != 0) {
			Invoke("Hide", hideAfterSeconds);
		}
		
		// alt
		foreach (GameObject go in show) { go.SetActive(false); }
		if (showAfterSeconds != 0) {
			Invoke("Show", showAfterSeconds);
		}
	}
	
	/// <summary>
	/// Pending flips are cancelled, so a panel closed early starts its timers over on reopen
	/// instead of flipping while hidden.
	/// </summary>
	void OnDisable () {
		CancelInvoke("Hide");
		CancelInvoke("Show");
	}
	
	void Hide () {
		foreach (GameObject go in hide) { go.SetActive(false); }
	}
	void Show () {
		foreach (GameObject go in show) { go.SetActive(true); }
	}
}
