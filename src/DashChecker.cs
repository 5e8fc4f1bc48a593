/*
 * Drives a dash indicator image in the demo and tutorial states. Every 0.2 s it tests a capsule
 * above the player's position for obstacles, shows the on or off look, and reports the result to
 * GameControl.TutorialDash. In other states it only shows the off sprite, or full opacity when no
 * on sprite is set. The player position is sampled in OnEnable, not on each check.
 */
using UnityEngine;
using UnityEngine.UI;

public class DashChecker : MonoBehaviour {
  //============================================================================

  public Sprite onSprite;
  public Sprite offSprite;
  private bool swapSprites = false;
  GameControl gameControl;
  Image myImage;
  GameObject player;
  float dashDistance = 5f;
  LayerMask notPlayerLayerMask;
  Vector3 playerPos;
  string state = "preload";

  //----------------------------------------------------------------------------
  void Awake () {
    gameControl = (GameControl) FindObjectOfType(typeof(GameControl));
    myImage = gameObject.GetComponent<Image>();
    // 1 << 2 is 4 and 1 << 9 is 512; inverting their sum gives a mask of every layer except those
    // two.
    notPlayerLayerMask = ~((1 << 2) | (1 << 9));
    // With no onSprite, the indicator changes only its alpha instead of swapping sprites.
    if (onSprite != null) {
      swapSprites = true;
    }
  }
  //----------------------------------------------------------------------------
  void DashCheck () {
    if (player == null) {
      // While no Player-tagged object exists, each check searches again through OnEnable, which
      // also restarts the repeat.
      OnEnable();
      return;
    }

    if (gameControl.state != "demo" && gameControl.state != "tutorial") {
      if (swapSprites) {
        myImage.sprite = offSprite;
      }
      else {
        myImage.color = new Color(1,1,1,1);
      }
      return;
    }

    // The capsule runs from playerPos up 5 units with radius 0.75; any hit counts as blocked and
    // shows offSprite or dims the image to 0.3 alpha.
    if (Physics.CheckCapsule(playerPos, playerPos + Vector3.up * dashDistance, 0.75f, notPlayerLayerMask)) {
      if (swapSprites) {
        myImage.sprite = offSprite;
      }
      else {
        myImage.color = new Color(1,1,1,0.3f);
      }
      gameControl.TutorialDash(false);
    }
    else {
      if (swapSprites) {
        myImage.sprite = onSprite;
      }
      else {
        myImage.color = new Color(1,1,1,1f);
      }
      gameControl.TutorialDash(true);
    }
  }
  //----------------------------------------------------------------------------
  void OnEnable () {
    player = GameObject.FindGameObjectWithTag("Player");
    if (player) {
      // The 0.25 z offset is applied once here, so each check uses this stored point.
      playerPos = player.transform.position + new Vector3(0,0,0.25f);
    }
    CancelInvoke("DashCheck");
    InvokeRepeating("DashCheck", 0.2f, 0.2f);

  }
  //----------------------------------------------------------------------------
  void OnDisable () {
    CancelInvoke("DashCheck");
  }
}
