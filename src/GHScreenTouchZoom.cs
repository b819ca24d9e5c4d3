using UnityEngine;

/// <summary>
/// Screen touch control that pans the main camera by dragging; a scene that carries it lets it
/// handle the camera instead of its own pan and zoom. Each pixel of pointer motion moves the
/// camera dragSpeed world units the other way on the ground plane.
/// </summary>
public class GHScreenTouchZoom : GHScreenTouch
{
	public float dragSpeed = 0.05f;

	private bool pressing;
	private Vector3 lastPointerPosition;

	void Update()
	{
		if (!Input.GetMouseButton(0))
		{
			pressing = false;
			return;
		}

		Vector3 pointer = Input.mousePosition;
		if (pressing && Camera.main != null)
		{
			Vector3 delta = pointer - lastPointerPosition;
			Camera.main.transform.position -= new Vector3(delta.x, 0f, delta.y) * dragSpeed;
		}
		pressing = true;
		lastPointerPosition = pointer;
	}

	public override bool IsPressing()
	{
		return pressing;
	}
}
