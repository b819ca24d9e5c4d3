/*
 * Opens the DoorControl found on or under this object's parent when a collider tagged "Hunter"
 * enters, then disables its own collider so the trigger fires once.
 */
using UnityEngine;

public class ControlDoorTrigger : MonoBehaviour
{
	private DoorControl door;

	private void Awake()
	{
		this.door = base.transform.parent.GetComponentInChildren<DoorControl>();
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.tag != "Hunter")
		{
			return;
		}
		base.GetComponent<Collider>().enabled = false;
		this.door.OpenDoor();
	}
}
