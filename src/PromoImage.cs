/*
 * On enable, shows the promo icon sprite once the promo icon texture is non-null.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoImage : MonoBehaviour
{
	Image myImage;
	
	void Awake()
	{
		myImage = gameObject.GetComponent<Image>();
	}
	
	void UpdateImage()
	{
		if(ePromo.iconTexture != null && myImage != null)
		{
			myImage.sprite = ePromo.iconSprite;
		}
	}

	void OnEnable()
	{
		UpdateImage();
	}
}
