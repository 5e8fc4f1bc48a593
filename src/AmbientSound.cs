/*
 * At Awake, looks up the scene's GameControl and hands it the assigned clip through MusicPlay; a
 * GameControl must already exist in the scene for the call to succeed.
 */
using UnityEngine;

public class AmbientSound : MonoBehaviour {
  //============================================================================

  public AudioClip ambient;
  private GameControl gameControl;

  void Awake() {
    gameControl = (GameControl) FindObjectOfType(typeof(GameControl));
    gameControl.MusicPlay(ambient);
  }
  //----------------------------------------------------------------------------
}
