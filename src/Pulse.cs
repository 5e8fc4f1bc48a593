/*
 * Scales uniformly on a real-time sine between 1-2*delta and 1; the defaults give 0.8 to 1.
 */
using UnityEngine;

public class Pulse : MonoBehaviour
{
	public float delta = 0.1f;
	public float speed = 20f;
	
	void Update()
	{
		float scale = 1f-delta + Mathf.Sin(Time.realtimeSinceStartup*speed) * delta;
		this.transform.localScale = new Vector3(scale, scale, scale);
	}
}
