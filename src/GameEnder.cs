using UnityEngine;

/// <summary>
/// Ends the game when an object tagged Player enters this trigger; the Player collider must sit
/// under a parent, since the parent receives the Explode broadcast.
/// </summary>
public class GameEnder : MonoBehaviour {

	GameControl gameControl;

	// Use this for initialization
	void Start () {
		gameControl = (GameControl)FindObjectOfType(typeof(GameControl));
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.transform.tag != "Player") {
			return;		
		}

		// tell the other dude to explode
		other.transform.parent.gameObject.BroadcastMessage("Explode", SendMessageOptions.DontRequireReceiver);

		// make the game over
		gameControl.GameOver();
	}
}
