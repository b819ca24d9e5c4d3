using System;
using UnityEngine;

/// <summary>
/// Drags a transform (the camera of the dominate mode) with the pointer. InputCheckProcess runs
/// every frame: while the pointer is held, the transform moves opposite to the pointer's motion
/// on the ground plane, by dragSpeed world units per screen pixel.
/// </summary>
[Serializable]
public class TouchAndZoom
{
	public Transform moveTransform;
	public float dragSpeed = 0.05f;

	private bool ingDrag;
	private Vector3 lastPointerPosition;

	public void Init(Transform _moveTransform)
	{
		moveTransform = _moveTransform;
		ingDrag = false;
	}

	public void InputCheckProcess()
	{
		if (moveTransform == null)
			return;

		if (Input.GetMouseButton(0))
		{
			Vector3 pointer = Input.mousePosition;
			if (ingDrag)
			{
				Vector3 delta = pointer - lastPointerPosition;
				moveTransform.position -= new Vector3(delta.x, 0f, delta.y) * dragSpeed;
			}
			ingDrag = true;
			lastPointerPosition = pointer;
		}
		else
		{
			ingDrag = false;
		}
	}

	public bool IsIngDrag()
	{
		return ingDrag;
	}
}
