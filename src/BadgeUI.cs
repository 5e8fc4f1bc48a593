/*
 * Shows or hides a count badge according to the name of its GameObject, refreshed on enable, every
 * second and when the app resumes. UpdateUI picks the count: active quests, ready gift bonuses, or
 * 1 for an available video coin doubler. A count of zero or less hides the CanvasGroup; otherwise
 * the child Text shows the number.
 */
using UnityEngine;
using UnityEngine.UI;

public class BadgeUI : MonoBehaviour {
  //============================================================================
  CanvasGroup myCanvas;
  Text myText;
  GameControl gameControl;

  void Awake() {
    myCanvas = GetComponent<CanvasGroup>();
    myText = GetComponentInChildren<Text>();
    gameControl = FindObjectOfType<GameControl>();
  }
  //----------------------------------------------------------------------------
  void UpdateUI() {
    if (gameControl == null) {
      return;
    }

    int myNumber = 0;

    if (transform.name == "Quests") {
      myNumber = eQuests.activeQuests;
    }
    else if (transform.name == "Gift") {
      myNumber = eGift.BonusesReady();
    }
    else if (transform.name == "CoinDoublerVideo") {
      // The video doubler badge shows 1 unless the doubler is already running, no video is ready,
      // or eBonusTimer.minuteDiff, read after MinutesToGo is called, is at or below
      // gameControl.videoDoublerMinutes.
      myNumber = 1; //video doubler is ready
      if (gameControl.coinDoubler) {
        myNumber = 0;
      }
      if (eAds.VideoIsReady() == false) {
        myNumber = 0;
      }
      eBonusTimer.MinutesToGo();
      if (eBonusTimer.minuteDiff <= gameControl.videoDoublerMinutes) {
        myNumber =0;
      }
    }

    // Any other object name leaves myNumber at 0, so the badge is hidden.
    if (myNumber <= 0) {
      myCanvas.alpha = 0;
    }
    else {
      if (myText) {
        myText.text = string.Empty + myNumber;
      }
      myCanvas.alpha = 1;
    }
  }
  //----------------------------------------------------------------------------
  void OnDisable() {
    CancelInvoke("UpdateUI");
  }
  //----------------------------------------------------------------------------
  void OnEnable() {
    UpdateUI();
    // Cancelling first keeps repeated enables or resumes from stacking several one-second repeats.
    CancelInvoke("UpdateUI");
    InvokeRepeating("UpdateUI", 1f, 1f);
  }
  void  OnApplicationPause(bool isPaused) { 
    if (!isPaused) {
      OnEnable();
    }
  }
}
