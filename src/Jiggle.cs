/*
 * Shakes a UI element randomly around its starting anchored position. The shake range resets to
 * amplitude on each enable, then decays.
 */
using UnityEngine;
using UnityEngine.UI;

public class Jiggle : MonoBehaviour {

	public float amplitude = 5f;
	public float duration = 2f;

	Vector3 startPos;
	float delta;
	RectTransform rectT;

	void Awake () {
		rectT = gameObject.GetComponent<RectTransform>();
		startPos = rectT.anchoredPosition;
	}

	void Update () {
		// decay
		delta += (0-delta) * Time.deltaTime * duration;
		rectT.anchoredPosition = startPos + new Vector3(Random.Range(-delta, delta), Random.Range(-delta, delta));

	}

	void OnEnable () {
		delta = amplitude;
	}
}
