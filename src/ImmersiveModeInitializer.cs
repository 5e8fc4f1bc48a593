/*
 * Calls ImmersiveMode.AddCurrentActivity once when the object wakes; the component holds no state
 * and does nothing else.
 */
using UnityEngine;

public class ImmersiveModeInitializer : MonoBehaviour {
  //============================================================================

  void Awake() {
    ImmersiveMode.AddCurrentActivity();
  }
  //----------------------------------------------------------------------------
}
