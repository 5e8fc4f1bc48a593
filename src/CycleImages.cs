/*
 * Cycles the Image's sprite through the images array every two seconds while enabled, wrapping
 * back to the start at the end.
 */
using UnityEngine;
using UnityEngine.UI;

public class CycleImages : MonoBehaviour {
  //============================================================================
  public Sprite[] images;
  Image myImage;
  int imageID;

  void Awake() {
    myImage = GetComponent<Image>();
  }

  //----------------------------------------------------------------------------
  void SwapImage() {
    if (myImage == null) {
      return;
    }
    // The index advances before use, so with three sprites the swaps show 1, 2, 0, 1 and so on.
    imageID++;
    if (imageID >= images.Length) {
      imageID = 0;
    }
    myImage.sprite = images[imageID];
  }
  //----------------------------------------------------------------------------
  void OnEnable () {
    InvokeRepeating("SwapImage", 2f, 2f);
  }
  //----------------------------------------------------------------------------
  void OnDisable () {
    CancelInvoke("SwapImage");
  }
}
