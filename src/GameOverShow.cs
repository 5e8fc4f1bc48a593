using UnityEngine;

// show/hide UI for game over
public class GameOverShow : MonoBehaviour {

	public GameObject[] objectsToShow;
	GameControl gameControl;

	void Awake () {
		gameControl = (GameControl)FindObjectOfType(typeof(GameControl));
	}

	// check game state and update the UI
	void UpdateUI () {
		// Objects are hidden for every state other than "gameover", so one list serves both cases.
		if (gameControl.state == "gameover") {
			// show the gameover stuff
			foreach (GameObject go in objectsToShow) {
				go.SetActive(true);
			}
		} else {
			// hide it
			foreach (GameObject go in objectsToShow) {
				go.SetActive(false);
			}
		}
	}

	// entry point and later triggered by UI events
	void OnEnable () {
		// Runs on each enable, so the shown set matches the state at the moment the panel opens.
		UpdateUI();
	}
}
