/*
 * Data holder for one item: id, price, status starting as locked and hidden from the inspector,
 * and an icon transform.
 */
using UnityEngine;

public class InventoryItem : MonoBehaviour {

	public string id;
	public int price = 100;
	[HideInInspector]public string status = "locked";
	public Transform icon;
}
