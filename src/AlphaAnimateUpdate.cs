/*
 * Only logs a warning with the object's name when it starts; it has no other behavior.
 */
using UnityEngine;




public class AlphaAnimateUpdate : MonoBehaviour 
{


	void Start()
	{
		Debug.Log("Warning!, AlphaAnimateUpdate, Used Animation Clip\nUsed! : " + name);
	}
		
}
