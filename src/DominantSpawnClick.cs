/*
 * When clicked, asks DominateMode whether a regen is allowed and no drag is in progress. If both
 * hold, it raycasts from the mouse through the main camera and spawns the player's guardian at the
 * hit point.
 */
using UnityEngine;


public class DominantSpawnClick : MonoBehaviour
{
	void OnClick()
	{
		if(false == DominateMode.instance.CanRegenable())
		{
			Debug.Log("DominateMode.instance.CanRegenable() == false");
			return;
		}
		
		if(DominateMode.instance.IsIngDrag())
		{
			Debug.Log("DominateMode.instance.IsIngDrag()");
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit))
			DominateMode.instance.RegenMyGuardian(hit.point);
		else
			Debug.Log("Physics.Raycast(ray, out hit) == false");

	}
	
}
