/*
 * Copies the inspector colour into RenderSettings.ambientLight once at Awake, so the scene's
 * ambient light takes that value when this object loads.
 */
using UnityEngine;

public class AmbientLight : MonoBehaviour {
  //============================================================================
  public Color ambient = Color.gray;

  void Awake() {
    RenderSettings.ambientLight = ambient;
  }
  //----------------------------------------------------------------------------
}
