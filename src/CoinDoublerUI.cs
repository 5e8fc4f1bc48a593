/*
 * Shows the coin doubler timer text on this object and dims it to half alpha when no doubler is
 * running, refreshed on enable and every second while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinDoublerUI : MonoBehaviour {
  //============================================================================
  GameControl gameControl;
  CanvasGroup canvas;
  Text timerUI;

  void Awake() {
    gameControl = FindObjectOfType<GameControl>();
    canvas = GetComponent<CanvasGroup>();
    timerUI = GetComponent<Text>();
  }
  //----------------------------------------------------------------------------
  void UpdateUI() {
    // CheckCoinDoubler is called before coinDoubler is read, and the string it returns becomes the
    // label text.
    string timer = gameControl.CheckCoinDoubler();

    if (gameControl.coinDoubler) {
      canvas.alpha = 1;
    }
    else {
      canvas.alpha = 0.5f;
    }

    timerUI.text = timer;
  }
  //----------------------------------------------------------------------------
  void OnEnable() {
    UpdateUI();
    // Cancelling first keeps re-enables from stacking repeats.
    CancelInvoke("UpdateUI");
    InvokeRepeating("UpdateUI", 1f, 1f);
  }
  //----------------------------------------------------------------------------
  void OnDisable() {
    CancelInvoke("UpdateUI");
  }
}
