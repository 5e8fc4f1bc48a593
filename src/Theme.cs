using UnityEngine;

/// <summary>
/// One playable character: its prefabs, colours and sounds. A hidden theme cannot be bought; it is
/// collected (collect names the special) or earned as its hiddenMessage tells.
/// </summary>
[System.Serializable]
public class Theme {

	public string id = string.Empty;
	public string title = string.Empty;
	[HideInInspector]public string status = "locked";

	public bool hidden;
	public string hiddenMenu = string.Empty;
	public string hiddenMessage = string.Empty;
	public string collect = string.Empty;

	public string storeKitID = string.Empty;

	public Transform icon;
	public Transform player;
	public Transform background;
	public Transform obstacle;
	public Transform obstacle2;

	public Color buttonBackground = new Color(0.2f, 0.2f, 0.2f, 1f);
	public Color buttonForeground = Color.white;
	public Color wipeColor = new Color(0.37f, 0.62f, 1f, 1f);

	public AudioClip[] startSounds = new AudioClip[0];
	public AudioClip[] randomSounds = new AudioClip[0];
}
