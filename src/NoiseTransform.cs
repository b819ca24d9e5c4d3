/*
 * Holds a public per-axis range vector defaulting to one; Start does nothing.
 */
using UnityEngine;

public class NoiseTransform : MonoBehaviour {
	public Vector3 range = new Vector3(1f,1f,1f);

	// Use this for initialization
	void Start () {
	}
}
