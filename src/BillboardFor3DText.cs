/*
 * Turns the object every frame toward the main camera, aiming at a point with its own x so it
 * turns only about the world X axis. It then spins it 180° about its local up so its back faces
 * the camera. The object is destroyed at Start when there is no main camera.
 */
using UnityEngine;

public class BillboardFor3DText : MonoBehaviour {

	private Transform cameraTransform;
	
	void Start () 
	{
		if (Camera.main == null)
		{
			Destroy(gameObject);
			return;
		}

		cameraTransform = Camera.main.transform;
	}

	void Update () 
	{
		if (cameraTransform == null && Camera.main != null)
			cameraTransform = Camera.main.transform;
		
		Vector3 pos = cameraTransform.position;
		pos.x = transform.position.x;
		transform.LookAt( pos );

		transform.Rotate( Vector3.up, 180, Space.Self );
	}
}
