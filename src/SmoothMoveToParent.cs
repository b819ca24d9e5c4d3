/*
 * Trails the original parent: Start detaches the object and records its offset from the parent,
 * and Update eases it toward the parent minus that offset.
 */
using UnityEngine;

/// <summary>
/// 뒤에 트레인되는 캐릭터
/// </summary>
public class SmoothMoveToParent : MonoBehaviour
{
	
	Vector3 offsetPosition;
	Transform parentTransform;	//부모 캐릭터
	public float damping = 0.5f;
	
	

	void Start () 
	{
		parentTransform = transform.parent;
		transform.parent = null;
		offsetPosition = parentTransform.position - transform.position;
	}
	
	void Update () 
	{
		
		// Damping is the fraction of the gap closed each frame; 0.5 halves the remaining distance
		// on every Update.
		transform.position = Vector3.Lerp(transform.position, parentTransform.position - offsetPosition, damping);
	}
}
