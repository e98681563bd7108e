/*
 * On Start, resets the attached SpriteRenderer's tint to white; Update does nothing.
 */
using UnityEngine;

public class ColorLips : MonoBehaviour 
{
	void Start () 
	{
		SpriteRenderer _sr = transform.GetComponent<SpriteRenderer>();
		_sr.color = Color.white;
	}
		
	void Update () 
	{
		
	}
}
