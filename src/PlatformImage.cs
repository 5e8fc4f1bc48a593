/*
 * Sets this Image's sprite to androidImage on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformImage : MonoBehaviour
{
	Image mainImage;
	public Sprite iosImage;
	public Sprite androidImage;

	void Awake()
	{
		mainImage = GetComponent<Image>();
		
		// Android
		mainImage.sprite = androidImage;
	}
}
