/*
 * Copies GameControl.message into the first child Text each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageUI : MonoBehaviour
{
	Text myLabel;
    GameControl gameControl;

	void Awake()
	{
		myLabel = gameObject.GetComponentInChildren<Text>();
        gameControl = FindObjectOfType(typeof(GameControl)) as GameControl;
    }
	
	void OnEnable()
	{
		if(myLabel)
		{
            myLabel.text = gameControl.message;
		}
	}
}
