/*
 * Draws the named icon one unit above the object in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawIcon : MonoBehaviour {
	public string iconName = "RedFlag32.png";


	void OnDrawGizmos()
	{
		Gizmos.DrawIcon (transform.position + Vector3.up, iconName);

	}
}
