/*
 * Draws a smoothed frame-rate readout in the lower right of the screen while GameControl.cheatsOn
 * is true. Update keeps a running average of frame time, and OnGUI turns it into fps and
 * milliseconds with a colour for the range.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSUI : MonoBehaviour {
  //============================================================================
  float deltaTime = 0.0f;
  GUIStyle style;
  Rect rect;
  GameControl gameControl;

  //----------------------------------------------------------------------------
  void Start () {
    gameControl = (GameControl) FindObjectOfType(typeof(GameControl));
    useGUILayout = false;
    // Screen size is read once here, so the label keeps this layout if the resolution changes
    // later.
    int w = Screen.width, h = Screen.height;

    style = new GUIStyle();

    // Font size and label height use integer maths: a 1080-pixel-high screen gives 2160 / 100 =
    // 21.
    rect = new Rect(w * 0.5f, h - 30, w * 0.5f - 30, h * 2 / 100);
    style.alignment = TextAnchor.LowerRight;
    style.fontSize = h * 2 / 100;
  }
  //----------------------------------------------------------------------------
  void Update () {
    // Each frame moves the average 10% toward the latest frame time; for example, 0.016 with a
    // 0.033 frame becomes 0.0177.
    deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
  }
  //----------------------------------------------------------------------------
  void OnGUI () {
    if (gameControl.cheatsOn == false) {
      return;
    }
    float msec = deltaTime * 1000.0f;
    float fps = 1.0f / deltaTime;
    float frameTime = Time.deltaTime;
    // Below 10 fps the text is red, below 30 it is yellow, and otherwise it is green.
    if (fps < 10) {
      style.normal.textColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);
    }
    else if (fps < 30) {
      style.normal.textColor = new Color(1.0f, 0.92f, 0.016f, 1.0f);
    }
    else {
      style.normal.textColor = new Color(0.0f, 1.0f, 0.0f, 1.0f);
    }
    // A zero frame time, as when the time scale is 0, makes the text fully transparent.
    if (frameTime == 0) {
      style.normal.textColor = new Color(0f, 0f, 0f, 0f);
    }
    string text = string.Format("{0:0.0} fps ({1:0.0} ms)", fps, msec);
    GUI.Label(rect, text, style);
  }
}
