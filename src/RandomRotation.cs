/*
 * Rotates the object once at Start by a random angle on each axis, within plus or minus that
 * axis's maximum.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour {
	public float rotationMaxX;
	public float rotationMaxY;
	public float rotationMaxZ;
	// Use this for initialization
	void Start () {
		float x = Random.Range(-rotationMaxX, rotationMaxX);
		float y = Random.Range(-rotationMaxY, rotationMaxY);
		float z = Random.Range(-rotationMaxZ, rotationMaxZ);
		transform.Rotate(x, y, z);
	}
}
