/*
 * Shows one string from lines at a time and wraps back to the first. It advances on each left
 * click, or on a repeating timer when not waiting for input.
 */
using UnityEngine;
using UnityEngine.UI;

public class Instructions : MonoBehaviour {

	public string[] lines;
	public bool waitForKeyPress;

	private Text instructText;
	private int id = -1;

	// Use this for initialization
	void Awake () {
		instructText = gameObject.GetComponent<Text>();
	}

	void Update () {
		if (!waitForKeyPress) return;
		if (Input.GetMouseButtonDown(0)) UpdateLines();
	}

	void UpdateLines () {
		if (instructText == null) return;

		// loop through the instruction lines
		id ++;
		if (id >= lines.Length) id = 0;

		// display the new instruction
		instructText.text = lines[id];
	}

	void OnEnable () {
		id = -1;
		UpdateLines();
		if (!waitForKeyPress) {
			CancelInvoke ("UpdateLines");
			// The first advance comes after 5 seconds, then every 4. Cancelling first keeps
			// repeats from stacking on re-enable.
			InvokeRepeating("UpdateLines", 5, 4);
		}
	}
}
