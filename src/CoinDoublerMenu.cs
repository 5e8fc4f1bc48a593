/*
 * Sets each direct child button of this menu to one of three states each time the menu is enabled
 * or the app resumes. Awake collects the children once. ActiveState decides from the button's name
 * and GameControl: "hidden" deactivates the button, "visible" shows it dimmed to half alpha and
 * not interactable, and "active" shows it fully usable. Every button needs a CanvasGroup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinDoublerMenu : MonoBehaviour {
  //============================================================================

  private GameControl gameControl;
  [HideInInspector]
  public List<Transform> buttons;

  //----------------------------------------------------------------------------
  void Awake() {
    gameControl = FindObjectOfType<GameControl>();
    // Iterating a Transform yields only its direct children, so nested objects are not treated as
    // buttons.
    foreach (Transform child in transform) {
      buttons.Add(child);
    }
    Debug.Log("total coin doubler buttons = " + buttons.Count);
  }
  //----------------------------------------------------------------------------
  void OnEnable() {
    for (int i = 0; i < buttons.Count; i++) {
      ActiveState(buttons[i]);
    }
  }
  //----------------------------------------------------------------------------
  void ActiveState(Transform button) {
    string state = "active";
    switch (button.name) {
    case "CoinDoublerBuy":
      if (gameControl.coinDoublerUnlocked) {
        state = "hidden";
      }
      break;
    case "CoinDoublerVideo":
      // Any one of three conditions dims the video button: no video ready, the bonus timer at or
      // below videoDoublerMinutes, or a doubler already running.
      if (eAds.VideoIsReady() == false) {
        state = "visible";
      }
      eBonusTimer.MinutesToGo();
      if (eBonusTimer.minuteDiff <= gameControl.videoDoublerMinutes) {
        state = "visible";
      }
      if (gameControl.coinDoubler) {
        state = "visible";
      }
      break;
    default:
      break;
    }

    //boss button
    if (gameControl.coinDoublerUnlocked) {
      state = "hidden";
    }

    if (state == "hidden") {
      button.gameObject.SetActive(false);
    }
    else {
      button.gameObject.SetActive(true);
    }

    CanvasGroup myCanvas = button.transform.GetComponent<CanvasGroup>();

    if (state == "visible") {
      myCanvas.interactable = false;
      myCanvas.alpha = 0.5f;
    }
    else {
      myCanvas.interactable = true;
      myCanvas.alpha = 1;
    }
  }
  void OnApplicationPause(bool isPaused) { 
    if (!isPaused) {
      OnEnable();
    }
  }
}
