/*
 * Applies one of GameControl's theme colours (wipe, button foreground or button background) to the
 * Image and Text on this object while keeping the current alpha. It runs on every enable, and
 * UpdateUI reapplies it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorChanger : MonoBehaviour {
  //============================================================================
  public enum ColorType {Background, Foreground, Wipe}
  public ColorType useColor;
  public float alpha = 1f;
  Image image;
  Text text;
  GameControl gameControl;

  //----------------------------------------------------------------------------
  void Awake () {
    gameControl = (GameControl) FindObjectOfType(typeof(GameControl));
    image = gameObject.GetComponent<Image>();
    text = gameObject.GetComponent<Text>();
  }
  //----------------------------------------------------------------------------
  void OnEnable () {
    // When both an Image and a Text exist, the Text's alpha is used for both; with neither, alpha
    // 1 is used but nothing is painted.
    float origAlpha = 1f;
    if (image) {
      origAlpha = image.color.a;
    }
    if (text) {
      origAlpha = text.color.a;
    }
    Color colorUse = gameControl.wipeColor;
    if (useColor == ColorType.Foreground) {
      colorUse = gameControl.buttonForeground;
    }
    if (useColor == ColorType.Background) {
      colorUse = gameControl.buttonBackground;
    }
    // Example: a buttonForeground of (1, 0, 0, 1) on an image with alpha 0.4 gives (1, 0, 0, 0.4).
    colorUse = new Color(colorUse.r, colorUse.g, colorUse.b, origAlpha);
    if (image) {
      image.color = colorUse;
    }
    if (text) {
      text.color = colorUse;
    }
  }
  //----------------------------------------------------------------------------
  void UpdateUI() {
    OnEnable();
  }
}
