using UnityEngine;

public class PingPong : MonoBehaviour
{
	string state = "initialize";
	Vector3 startPos;
	Vector3 endPos;
	public Vector3 endOffset;
	public float duration = 1.0f;
	public float delay;
	Vector3 delta;
	
	void Start()
	{
		startPos = transform.position;
		endPos = startPos + endOffset;
		state = "ready";
		OnEnable();
	}
	
	void Update()
	{
		// delta is a velocity: an offset of (0,100,0) over 2 s moves 50 units per second. At either
		// end it turns round, so the object swings between startPos and endPos.
		transform.position += delta * Time.deltaTime;
		Vector3 end = Vector3.Dot(delta, endOffset) > 0 ? endPos : startPos;
		if(Vector3.Dot(end - transform.position, delta) <= 0)
		{
			transform.position = 2f * end - transform.position;
			delta = -delta;
		}
		
	}
	
	/// <summary>
	/// Skipped until Start has stored startPos; Start then calls it. Later enables jump back to
	/// startPos and recompute the velocity.
	/// </summary>
	void OnEnable()
	{
		if(state == "initialize")
		{
			return;
		}
		
		transform.position = startPos;
		delta = endOffset / duration;
	}
}
