/*
 * Start sets startColor, then every duration seconds ChangeColor swaps the target between endColor
 * and startColor, while Update keeps cross-fading the Image toward the target over duration,
 * ignoring timeScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class PulseColor : MonoBehaviour
{
	public Color startColor;
	public Color endColor;
	public float duration;
	Image image;
	Color targetColor;

	void Start ()
	{
		image = GetComponent<Image>();
		image.color = startColor;
		targetColor = endColor;
		Invoke("ChangeColor", duration);
	}

	void Update ()
	{
		image.CrossFadeColor(targetColor, duration, true, true);
	}

	void ChangeColor()
	{
		if(targetColor == endColor)
		{
			targetColor = startColor;
		}
		else
		{
			targetColor = endColor;
		}

		Invoke("ChangeColor", duration);
	}
}
