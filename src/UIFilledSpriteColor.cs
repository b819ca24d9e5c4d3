/*
 * Applies fillColor to this object's UISprite at Start.
 */
using UnityEngine;

public class UIFilledSpriteColor : MonoBehaviour
{
	public Color fillColor;
	
	void Start()
	{
		UISprite temp = GetComponent<UISprite>();
		
		temp.color = fillColor;
	}
}
