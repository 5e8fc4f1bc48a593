/*
 * An empty behaviour; its Start and Update contain no code.
 */
using UnityEngine;

public class MenuControl : MonoBehaviour
{
	void Start ()
	{
	}
	
	
	void Update ()
	{
	}
}
