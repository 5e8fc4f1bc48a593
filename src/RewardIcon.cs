/*
 * On each enable, replaces its child icon with a new instance of the current theme's icon prefab,
 * placed at the local origin at unit scale.
 */
using UnityEngine;

public class RewardIcon : MonoBehaviour
{
	string state = "initialize";
	Transform icon;
	GameControl gameControl;
	
	void Awake()
	{
		gameControl = FindObjectOfType(typeof(GameControl)) as GameControl;
		state = "ready";
		OnEnable();
	}
	
	void OnEnable()
	{
		// Skips calls made before Awake has found GameControl; Awake then calls OnEnable itself.
		if(state == "initialize")
		{
			return;
		}
		
		if(icon != null)
		{
			Destroy(icon.gameObject);
		}
		
		icon = (Transform)Instantiate(gameControl.themes[gameControl.themeID].icon, Vector3.zero, Quaternion.identity);
		icon.parent = transform;
		icon.localPosition = Vector3.zero;
		icon.localScale = Vector3.one;
	}
}
