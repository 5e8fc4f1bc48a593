/*
 * Displays the string GameControl.GetData returns for the data key in a child Text, and can
 * animate the label when that value changes. Updates come from OnEnable, an optional timer started
 * in Awake, and GameControl.updateUIListener for "score", "coins", "bonus" or live labels. On a
 * change the label jumps to hidePos, eases back to startPos, and after 2 s slides out again until
 * HidePositionDone snaps it hidden. Any animateOnChange other than None uses this slide.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayDataUI : MonoBehaviour {
  //============================================================================
  public enum ChangeType { None, SlideIn, Scale}
  string state = "initialize";

  public bool onlyAnimateIfChanged = true;

  public string data;
  public float updateEverySeconds;
  public bool live;
  public bool retainFont;
  public ChangeType animateOnChange;
  public Vector2 changeVector;
  private Animation myAnimation;
  private Text myLabel;
  private string lastValue;
  private RectTransform myRect;
  private Vector2 startPos;
  private Vector2 hidePos;
  private Vector2 targetPos;
  private GameControl gameControl;
  //----------------------------------------------------------------------------
  void Awake() {
    gameControl = (GameControl) FindObjectOfType(typeof(GameControl));
    myLabel = gameObject.GetComponentInChildren<Text>();
    // GetComponentInChildren checks this object first, so this is normally the object's own
    // RectTransform.
    myRect = gameObject.GetComponentInChildren<RectTransform>();
    // Seeding lastValue before the first UpdateUI keeps the initial value from animating, unless
    // onlyAnimateIfChanged is false.
    lastValue = gameControl.GetData(data);
    startPos = myRect.anchoredPosition;
    // hidePos is the placed position minus changeVector; for example, startPos (0, 0) and
    // changeVector (0, 100) give (0, -100).
    hidePos = startPos - changeVector;
    state = "ready";

    UpdateUI();
    if (updateEverySeconds != 0) {
      InvokeRepeating("UpdateUI", updateEverySeconds, updateEverySeconds);
    }
  }
  //----------------------------------------------------------------------------
  void HidePosition() {
    CancelInvoke("HidePosition");
    targetPos = hidePos;
    // The label keeps easing toward hidePos for 1 s, then HidePositionDone snaps it there and
    // stops the easing.
    Invoke("HidePositionDone", 1f);
  }
  //----------------------------------------------------------------------------
  void HidePositionDone() {
    CancelInvoke("AdjustPosition");
    CancelInvoke("HidePosition");
    myRect.anchoredPosition = hidePos;
  }
  //----------------------------------------------------------------------------
  void AdjustPosition() {
    // Each 0.01 s step covers 10% of the remaining distance: from -100 toward 0 the label goes
    // -90, -81, -72.9, and so on, never quite arriving.
    myRect.anchoredPosition += (targetPos - myRect.anchoredPosition) * 0.1f;
  }
  //----------------------------------------------------------------------------
  void UpdateUI() {

    // With animation on, an empty value leaves the label text and position untouched.
    if (gameControl.GetData(data) == string.Empty && animateOnChange != ChangeType.None) {
      return;
    }

    if (myLabel) {
      if (retainFont == false) {
        myLabel.font = eTranslate.activeFont;
        myLabel.fontStyle = eTranslate.fontStyle;
      }
      myLabel.text = string.Empty + gameControl.GetData(data);
    }
    if (animateOnChange == ChangeType.None) {
      return;
    }

    if (lastValue != gameControl.GetData(data) || onlyAnimateIfChanged == false) {

      // Snapping to hidePos first makes each change slide in from the same offset.
      myRect.anchoredPosition = hidePos;
      targetPos = startPos;
      CancelInvoke("AdjustPosition");
      CancelInvoke("HidePosition");
      CancelInvoke("HidePositionDone");
      InvokeRepeating("AdjustPosition", 0.01f, 0.01f);
      // After 2 s, HidePosition retargets the easing to hidePos.
      Invoke("HidePosition", 2f);

      lastValue = gameControl.GetData(data);
    }
  }
  //----------------------------------------------------------------------------
  void OnEnable() {
    if (state == "initialize") {
      return;
    }
    // Taking the current value and snapping the label hidden on enable keeps a value that changed
    // while disabled from animating.
    lastValue = gameControl.GetData(data);

    if (animateOnChange != ChangeType.None) {
      HidePositionDone();
    }
    UpdateUI();
    if (data == "score" || data == "coins" || data == "bonus" || live) {
      // OnDisable removes the handler under the same condition, so each subscription is paired
      // with one removal.
      gameControl.updateUIListener+= UpdateUI;
    }
  }
  //----------------------------------------------------------------------------
  void OnDisable() {
    if (data == "score" || data == "coins"  || data == "bonus" || live) {
      gameControl.updateUIListener-= UpdateUI;
    }
  }
}
