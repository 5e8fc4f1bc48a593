/*
 * Destroys this object, with an optional explosion prefab and sound, when Explode runs during the
 * "playing" state. For objects whose child Animation has exactly two clips, it also crossfades
 * between them as GameControl reports changes in dashing. Awake records the first clip as the
 * normal animation and the second as the dash animation.
 */
using UnityEngine;

public class ExplodeDestroy : MonoBehaviour {
  //============================================================================
  public Transform explosion;
  public AudioClip explodeSound;
  private GameControl gameControl;
  private Animation animation;
  private string animNormal = string.Empty;
  private string animDash = string.Empty;
  //----------------------------------------------------------------------------
  void Awake () {
    gameControl = (GameControl) FindObjectOfType(typeof(GameControl));
    animation = transform.GetComponentInChildren<Animation>();
    // With any other clip count both names stay empty, and the object never subscribes to
    // dashListener.
    if (animation && animation.GetClipCount() == 2) {
      int i = 0;
      foreach (AnimationState state in animation) {
        if (i == 0) {
          animNormal = state.name;
        }
        if (i == 1) {
          animDash = state.name;
        }
        i++;
      }
    }
  }

  void DashingChanged (bool dashing) {
    if (dashing) {
      // CrossFade blends to the named clip over 0.1 s.
      animation.CrossFade(animDash, 0.1f);
    }
    else {
      animation.CrossFade(animNormal, 0.1f);
    }
  }
  //----------------------------------------------------------------------------
  void Explode() {
    // Outside "playing" the call does nothing and the object stays.
    if (gameControl.state != "playing") {
      return;
    }
    if (explodeSound) {
      gameControl.SoundPlay(explodeSound);
    }
    if (explosion) {
      Instantiate(explosion, transform.position, transform.rotation);
    }
    // Destroy takes effect 0.01 s later, after the sound request and the explosion spawn.
    Destroy(gameObject, 0.01f);
  }
  //----------------------------------------------------------------------------
  void OnEnable() {
    if (animDash != string.Empty) {
      gameControl.dashListener += DashingChanged;
    }
  }
  //----------------------------------------------------------------------------
  void OnDisable() {
    // animDash is filled only on the path where Awake found two clips, so only those objects
    // subscribe in OnEnable and unsubscribe here.
    if (animDash != string.Empty) {
      gameControl.dashListener -= DashingChanged;
    }
  }
}
