/*
 * At start, optionally detaches from its parent, then faces world forward or back.
 */
using UnityEngine;

public class RotationControll : MonoBehaviour
{
	public bool releaseParent = false;

	public enum Direction
	{
		Foward,
		Back
	}

	public Direction initDirection = Direction.Back;

	void Start ()
	{
		if (releaseParent)
		{
			transform.parent = null;
		}

		// Looking at a point one world unit away makes the facing independent of any parent
		// rotation.
		switch(initDirection)
		{
			case Direction.Foward: 
				transform.LookAt(transform.position + Vector3.forward);
				break;
			case Direction.Back: 
				transform.LookAt(transform.position + Vector3.back);
				break;
		}
	}
}
