/*
 * Dims this object's Image and Text to 0.2 alpha when the GameControl data value named by data
 * reads "off", otherwise full alpha; reapplied on every enable and by UpdateUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnOffUI : MonoBehaviour
{
	Image image;
	Text text;
	GameControl gameControl;
	public string data;

	void Awake()
	{
		gameControl = FindObjectOfType(typeof(GameControl)) as GameControl;
		image = gameObject.GetComponent<Image>();
		text = gameObject.GetComponent<Text>();
	}
	
	void OnEnable()
	{
		float alpha = 1.0f;
		
		if(gameControl.GetData(data) == "off")
		{
			alpha = 0.2f;
		}
		
		if(image)
		{
			image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
		}
		if(text)
		{
			text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
		}
	}
	
	void UpdateUI()
	{
		OnEnable();
	}
}
