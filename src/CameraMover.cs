/*
 * At Awake, places the main camera at the inspector position and sets its local Euler angles, so
 * the view is set when this object loads.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour {
  //============================================================================
  public Vector3 position;
  public Vector3 angles;

  void Awake() {
    Camera.main.transform.position = position;
    Camera.main.transform.localEulerAngles = angles;
  }
  //----------------------------------------------------------------------------
}
