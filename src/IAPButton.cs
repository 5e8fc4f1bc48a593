using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Store button for one product id; the same id serves as the translation key for its title.
/// </summary>
public class IAPButton : MonoBehaviour {

	// product id
	public string productID;

	// labels to update
	public Text titleLabel;
	public Text priceLabel;

	GameControl gameControl;
	Menu menu;

	// Use this for initialization
	void Awake () {
		gameControl = FindObjectOfType<GameControl>();
		menu = FindObjectOfType<Menu>();
	}
	
	// update the title and price labels for this button
	void UpdateUI() {
		titleLabel.text = eTranslate.Translate(productID);
		priceLabel.text = eIAP.GetPrice(productID);

		titleLabel.font = eTranslate.activeFont;
		priceLabel.font = eTranslate.activeFont;
	}

	// view entry point or store broadcast
	void OnEnable() {
		UpdateUI();
	}

	// attempt to purchase
	public void Buy() {
		eIAP.Buy(productID);
	}

	public void Press() {
		menu.PlayButtonPress();
	}

	public void Release() {
		menu.PlayButtonRelease();
	}
}
