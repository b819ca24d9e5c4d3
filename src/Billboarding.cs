/*
 * Once at Awake, aims the object at the main camera and then tilts it 90° about its local X axis.
 */
using UnityEngine;

public class Billboarding : MonoBehaviour {

	void Awake () {
		transform.LookAt(Camera.main.transform);
		transform.Rotate(Vector3.right, 90, Space.Self);
	}

}
