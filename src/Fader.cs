/*
 * Fades this object's CanvasGroup alpha each time it is enabled, toward 1 if it starts at exactly
 * 0 and toward 0 otherwise, and disables the Image once a fade to 0 completes. Start records the
 * starting alpha and the target, then OnEnable re-enables the Image, resets the alpha and
 * schedules ChangeColor every 0.01 s after the delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fader : MonoBehaviour {
  //============================================================================
  public float duration = 1f;
  private float startColor;
  private float endColor;
  private float startTime;
  public float delay;
  private CanvasGroup canvas;
  public bool oneOff; //will self destruct when done
  private Image image;
  /// <summary>
  /// OnEnable runs before Start on first activation, so it returns early until Start has set this
  /// to "ready" and called it.
  /// </summary>
  private string state = "initialize";

  //----------------------------------------------------------------------------
  // Use this for initialization
  void Start () {
    canvas = gameObject.GetComponent<CanvasGroup>();
    image = gameObject.GetComponent<Image>();
    startColor = canvas.alpha;
    float alpha = 0f;
    if (startColor == 0) {
      alpha = 1f;
    }
    endColor = alpha;
    state = "ready";
    OnEnable();
  }
  //----------------------------------------------------------------------------
  void ChangeColor() {
    float left = Time.realtimeSinceStartup - startTime;
    float amt = left / duration;
    // Mathf.Lerp clamps amt to 0..1; with duration 1, a point 0.5 s after the delay gives the
    // halfway alpha.
    canvas.alpha = Mathf.Lerp(startColor, endColor, amt);
    if (amt >= 1f) {
      CancelInvoke("ChangeColor");
      if (endColor == 0) {
        // Only a completed fade to 0 turns the Image off; the next OnEnable turns it back on.
        image.enabled = false;
      }
    }
  }
  //----------------------------------------------------------------------------
  void OnEnable() {
    if (state == "initialize") {
      return;
    }
    image.enabled = true;
    canvas.alpha = startColor;
    startTime = Time.realtimeSinceStartup + delay;
    InvokeRepeating("ChangeColor", delay, 0.01f);
  }
  //----------------------------------------------------------------------------
  void OnDisable() {
    CancelInvoke("ChangeColor");
    // Destruction happens on disable, not when the fade finishes.
    if (oneOff) {
      Destroy(gameObject);
    }
  }
  //----------------------------------------------------------------------------
}
