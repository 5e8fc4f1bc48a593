using UnityEngine;

/// <summary>
/// Moves a pooled obstacle or pickup with the game's scroll and sideways drift, and deactivates it
/// once it leaves play so that GameControl can send it Init again.
/// </summary>
public class Scroller : MonoBehaviour {
  //============================================================================
  public float driftSpeed = 0.5f;
  public float lowerLimit = -8f;
  public float sideLimit = 10f;
  GameControl gameControl;

  //----------------------------------------------------------------------------
  void Start () {
    gameControl = (GameControl) FindObjectOfType(typeof(GameControl));
  }
  //----------------------------------------------------------------------------
  void Init(Vector3 startPosition) {
    transform.position = startPosition;
  }
  //----------------------------------------------------------------------------
  void Update () {
    if (gameControl == null) {
      return;
    }
    // The drift follows GameControl.direction, which flips every ten points.
    Vector3 drift = new Vector3(gameControl.direction * driftSpeed, 0f, 0f);
    transform.position += (gameControl.scrollVector + drift) * gameControl.timeMultiplier * Time.deltaTime;

    // Below the player (at y 0) or off to the side: back to the pool.
    if (transform.position.y < lowerLimit || Mathf.Abs(transform.position.x) > sideLimit) {
      gameObject.SetActive(false);
    }
  }
}
