/*
 * Restyles a dash button every frame from GameControl.dashing. While dashing, the Image takes the
 * button background colour and the child Text the foreground colour; otherwise the Image is fully
 * transparent and the Text uses the background colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorChangerDash : MonoBehaviour {
  //============================================================================
  Image image;
  Text text;
  GameControl gameControl;

  //----------------------------------------------------------------------------
  void Awake () {
    gameControl = (GameControl) FindObjectOfType(typeof(GameControl));
    image = gameObject.GetComponent<Image>();
    // The Text may come from this object or its children, while the Image comes only from this
    // object.
    text = gameObject.GetComponentInChildren<Text>();
  }
  //----------------------------------------------------------------------------
  void Update () {
    if (gameControl.dashing) {
      if (image) {
        image.color = gameControl.buttonBackground;
      }
      if (text) {
        text.color = gameControl.buttonForeground;
      }
    }
    else {
      if (image) {
        image.color = new Color(0, 0, 0, 0);
      }
      if (text) {
        text.color = gameControl.buttonBackground;
      }
    }
  }
}
