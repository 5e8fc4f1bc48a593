/*
 * Fades the colour of the Image on this object each time it is enabled: toward opaque if it starts
 * fully transparent, otherwise toward transparent. Start records the starting colour and picks the
 * target, then OnEnable resets the image and schedules ChangeColor every 0.01 s after the delay
 * until the fade completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimateUI : MonoBehaviour {
  //============================================================================
  public float duration = 1f;
  private float startTime;
  public float delay;
  private Image image;
  private Color startColor = Color.white;
  private Color endColor = Color.black;
  /// <summary>
  /// Unity calls OnEnable before Start on first activation, so while state is still "initialize"
  /// OnEnable returns early, and Start calls it itself once the colours are known.
  /// </summary>
  private string state = "initialize";

  void Start () {
    image = gameObject.GetComponent<Image>();
    startColor = image.color;
    float alpha = 0f;
    // Only an alpha of exactly 0 gives a fade-in; a start alpha of 0.5, for example, fades to 0.
    if (startColor.a == 0) {
      alpha = 1f;
    }
    endColor = new Color(startColor.r, startColor.g, startColor.b, alpha);
    state = "ready";
    OnEnable();
  }
  //----------------------------------------------------------------------------
  void ChangeColor() {
    float left = Time.realtimeSinceStartup - startTime;
    // Color.Lerp clamps amt to 0..1; with duration 1, a point 0.25 s past the delay gives amt
    // 0.25, a quarter of the way. realtimeSinceStartup keeps the fade running when Time.timeScale
    // is 0.
    float amt = left / duration;
    image.color = Color.Lerp(startColor, endColor, amt);
    if (amt >= 1f) {
      CancelInvoke("ChangeColor");
    }
  }
  //----------------------------------------------------------------------------
  void OnEnable() {
    if (state == "initialize") {
      return;
    }
    image.color = startColor;
    // Adding delay makes the elapsed time start at zero when the first ChangeColor fires.
    startTime = Time.realtimeSinceStartup + delay;
    InvokeRepeating("ChangeColor", delay, 0.01f);
  }
  //----------------------------------------------------------------------------
  void OnDisable() {
    CancelInvoke("ChangeColor");
  }
}
