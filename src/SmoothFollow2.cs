/*
 * Each frame, sets this object's local position at currentDistance from the selected player's
 * position, along a fixed tilted direction. The height is held at the y value captured in Start,
 * so Start must run before Update uses target.
 */
using UnityEngine;

public class SmoothFollow2 : MonoBehaviour
{
	public Transform target;
	
	public float zoomOutDistance = 20.0f;
	private float currentDistance;
	
	private float fixedHeight;
	public float height = 0.48f;
	
	void Start () 
	{
		target = Player.SelectPlayer.transform;	
		
		currentDistance = zoomOutDistance;
		
		fixedHeight = GetCameraPos().y;
	}
	
	
	void Update () 
	{
		Vector3 vCameraPos = GetCameraPos();
		vCameraPos.y = fixedHeight;
		transform.localPosition = vCameraPos;
	}
	
	/// <summary>
	/// The direction runs from a point height below and one unit forward in z toward the target.
	/// With height 0.48 that is (0, 0.48, -1) normalized, which puts the result above and behind
	/// the target.
	/// </summary>
	Vector3 GetCameraPos()
	{
		Vector3 vCameraPos = target.transform.position;
		vCameraPos.y -= height;
		vCameraPos.z += 1;
	
		Vector3 cameraDirection = target.transform.position - vCameraPos;
		cameraDirection.Normalize();
		
		return target.transform.position + cameraDirection * currentDistance;
	}

}
