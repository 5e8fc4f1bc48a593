/*
 * Drives one spawned menu icon. Other scripts set its position, lock state, selection and spin
 * boost through messages, and each frame it eases its scale toward a target and either spins or
 * settles back to its rest angle.
 */
using UnityEngine;

public class Icon : MonoBehaviour {

	float parentTargetX;
	Vector3 startPos, restAngle = new Vector3(0, 0, 0);
	float scale = 0.5f, targetScale, restScale = 2.0f;

	bool isSelected;
	Material baseMaterial;
	public Texture2D selectedTexture, unselectedTexture, lockedTexture;

	bool zoom = true, locked = false;
	float turbo = 1.0f;

	// Use this for initialization
	void Awake () {
		MeshRenderer meshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
		// Reading material gives this renderer its own material instance, so texture swaps change
		// only this icon.
		baseMaterial = meshRenderer.material;

		// initial rest pos

		if (zoom) {
			restAngle = new Vector3(0, 40, 0);
			restScale = 1.5f;
		} else {
			restAngle = new Vector3(0, 0, 0);
			restScale = 2.5f;
		}
		targetScale = restScale;
	}

	// message function for swapping the texture
	void ChangeTexture(Texture2D newTexture) {
		baseMaterial.mainTexture = newTexture;
	}

	// unlock the texture
	void Unlock(Texture2D[] newTextures) {
		// Index 0 is the selected texture and index 1 the unselected one, so the array needs at
		// least two entries. The icon shows the unselected one until Select(true) arrives.
		selectedTexture = newTextures[0];
		unselectedTexture = newTextures[1];
		locked = false;
		baseMaterial.mainTexture = newTextures[1];
		
	}
	void Lock(Texture2D[] newTextures) {
		// set texture pair
		locked = true;
		selectedTexture = newTextures[0];
		unselectedTexture = newTextures[1];
		baseMaterial.mainTexture = newTextures[1];
	}

	// message function for repositioning
	void SetPosition(Vector3 newPos) {
		transform.localPosition = newPos;
		// startPos is the anchor that Update restores every frame, shifted by -2 on z while
		// selected.
		startPos = transform.localPosition;
		parentTargetX = transform.parent.position.x - transform.localPosition.x;

		if (zoom) { 
			transform.localEulerAngles = restAngle; 
		} else {
			transform.localEulerAngles = restAngle;
		}
	}

	void Update () {
		if (isSelected) {
			transform.localPosition = startPos + new Vector3(0, 0, -2);
			if (zoom) {
				targetScale = 4f;
				// A zoomed, selected icon is pinned to world x 0 whatever the strip's scroll.
				transform.position = new Vector3(0, transform.position.y, transform.position.z);
			}

			// only rotate unlocked textures
			if (!locked) {
				transform.Rotate(0, Time.deltaTime * 50 * turbo, 0);
				// turbo eases back toward 1. After Turbo sets it to 10, at 60 fps it drops by
				// about 0.075 per frame, so the 500 degrees per second spin fades slowly.
				turbo += (1 - turbo) * Time.deltaTime * 0.5f;
			} else {
				transform.localEulerAngles = restAngle;
			}
		
		} else {
			turbo = 1;
			transform.localPosition = startPos;
			if (zoom) targetScale = restScale;
			transform.localEulerAngles = Vector3.RotateTowards(transform.localEulerAngles, restAngle, 1, 5);
		}

		// Exponential ease: at 60 fps the scale closes about a sixth of the gap each frame, so 0.5
		// heading for 1.5 becomes about 0.67.
		scale += (targetScale - scale) * Time.deltaTime * 10.0f;
		transform.localScale = new Vector3(scale, scale, scale);

	}

	// message function for spinning faster on purchase/unlock
	void Turbo() {
		turbo = 10;
		baseMaterial.mainTexture = selectedTexture;
	}

	void OnEnable() {
		turbo = 1;
	}

	// message function for toggling zoom
	void Select(bool isFocused) {
		isSelected = isFocused;
		if (isSelected) {
			transform.localEulerAngles = new Vector3(0, 0, 0);
			baseMaterial.mainTexture = selectedTexture;
		} else {
			baseMaterial.mainTexture = unselectedTexture;
		}
	}
}
