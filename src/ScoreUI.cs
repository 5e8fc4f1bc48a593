/*
 * Shows GameControl.score in the first child Text at Awake and on every enable; UpdateScoreUI
 * writes whatever score it is given.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreUI : MonoBehaviour
{
	Text myLabel;
    GameControl gameControl;
	
	void Awake()
	{
        gameControl = FindObjectOfType(typeof(GameControl)) as GameControl;
        myLabel = gameObject.GetComponentInChildren<Text>();
		
		if(myLabel)
		{
            myLabel.text = string.Empty+gameControl.score;
        }
    }
	
	void UpdateScoreUI(int newScore)
	{
        if(myLabel)
		{
            myLabel.text = string.Empty+newScore;
        }
	}
	
	void OnEnable()
	{
		UpdateScoreUI(gameControl.score);
	}
}
