/*
 * Handles a collectable touched by the player. It shows the single or double model according to
 * GameControl.coinDoubler, and on a Player trigger it hides itself, credits GameControl according
 * to specialName and plays the pickup sound. Rename sets the child label text when one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coin : MonoBehaviour {
  //============================================================================
  public AudioClip pickupSound;
  public GameObject singleGO;
  public GameObject doubleGO;
  public string specialName;
  Text nameText;
  GameControl gameControl;

  //----------------------------------------------------------------------------
  void Start () {
    gameControl = (GameControl) FindObjectOfType(typeof(GameControl));
    nameText = gameObject.GetComponentInChildren<Text>();
  }
  //----------------------------------------------------------------------------
  void Rename(string newName) {
    if (nameText) {
      nameText.text = newName;
    }
  }
  //----------------------------------------------------------------------------
  void AdjustDouble() {
    // OnEnable runs before Start on first activation, while gameControl is still unset, so this
    // returns early then.
    if (gameControl == null) {
      return;
    }
    if (gameControl.coinDoubler == true) {
      if (singleGO) {
        singleGO.SetActive(false);
      }
      if (doubleGO) {
        doubleGO.SetActive(true);
      }
    }else{
      if (singleGO) {
        singleGO.SetActive(true);
      }

      if (doubleGO) {
        doubleGO.SetActive(false);
      }
    }
  }
  //----------------------------------------------------------------------------
  void OnEnable(){
    AdjustDouble();
  }
  //----------------------------------------------------------------------------
  void OnTriggerEnter(Collider other) {
    if (other.transform.tag != "Player") {
      return;
    }
    // Deactivating first hides the pickup; the rest of the method still runs and credits it.
    gameObject.SetActive(false);
    // An empty specialName is a plain coin worth 2 while the doubler is on and 1 otherwise; "clam"
    // adds a clam and advances the quest event; any other name is passed to AddSpecial.
    if (specialName == string.Empty) {
      if (gameControl.coinDoubler) {
        gameControl.AddCoin(2);
      }else{
        gameControl.AddCoin(1);
      }
    }
    else if (specialName == "clam") {
      gameControl.AddClam(1);
      eQuests.IncrementEvent("YOUR_CLAMS_EVENT_ID", 1);
    }
    else {
      gameControl.AddSpecial(specialName);
    }
    gameControl.SoundPlay(pickupSound);
  } 
}
