/*
 * Slides a UI element linearly along amplitude into its placed position, or out of it when reverse
 * is set, starting delay seconds after each enable. Awake stores both end positions, OnEnable
 * resets the element to the start and sets the per-second step, and Update places the element from
 * the real time elapsed.
 */
using UnityEngine;

public class BounceIn : MonoBehaviour {
  //============================================================================
  public Vector2 amplitude = new Vector2(-500f, 0);
  public float duration = 2f;
  private Vector2 startPos;
  public float delay;
  private Vector2 delta = Vector2.zero;
  private Vector2 endPos;
  private RectTransform rectT;
  private float startTime;
  private string state = "initialize";
  public bool reverse = false;

  //----------------------------------------------------------------------------
  void Awake() {
    rectT = gameObject.GetComponent<RectTransform>();
    if (rectT ) {
      // Without reverse the element starts offset by amplitude and ends where it was placed;
      // reverse swaps the two ends and negates amplitude so that delta points from start to end.
      startPos = rectT.anchoredPosition + amplitude;
      endPos = rectT.anchoredPosition;
      if (reverse) {
        startPos = rectT.anchoredPosition;
        endPos = rectT.anchoredPosition + amplitude;
        amplitude = -amplitude; 
      }
    }
    state = "ready";
    OnEnable();
  }
  //----------------------------------------------------------------------------
  void Update(){
    if (state == "initialize") {
      return;
    }
    if (Time.realtimeSinceStartup < startTime) {
      return;
    }
    // Clamping at duration stops the element at endPos. Example: amplitude (-500, 0) and duration
    // 2 give delta (250, 0), so 1 s in the element has moved 250 units, halfway.
    float left = Mathf.Clamp(Time.realtimeSinceStartup - startTime, 0f, duration);
    if (left <= duration) {
      rectT.anchoredPosition = startPos + delta * left;
    }
  }
  //----------------------------------------------------------------------------
  void OnEnable() {
    if (state == "initialize") {
      return;
    }
    // delta is recomputed on each enable, so a changed duration takes effect from the next enable.
    delta = -amplitude / duration;
    rectT.anchoredPosition = startPos;
    startTime = Time.realtimeSinceStartup + delay;
  }
}
