/*
 * Draws one editor gizmo of the chosen gizmoType at the object's position in the chosen color;
 * ExecuteInEditMode keeps it visible while editing.
 */
using UnityEngine;


[ExecuteInEditMode]
public class DrawGizmo : MonoBehaviour
{
	public enum GizmoType
	{
		Sphere,
		WireSphere,
		DrawCube,
		DrawWireCube,
		DrawIcon,
		DrawRay,
		DrawLine,
	}
	public GizmoType gizmoType;
	public Color color = Color.white;
	public float size = 1.0f;
	/// <summary>
	/// Used only by the two cube types; the sphere types take size as their radius.
	/// </summary>
	public Vector3 vectorSize = Vector3.one * 3.0f;
	public string iconName = "";
	public Vector3 lineTo = Vector3.one;
	public Vector3 rayDirection = Vector3.one;

	void OnDrawGizmos()
	{
		Gizmos.color = color;
		switch (gizmoType)
		{
			case GizmoType.Sphere :
				Gizmos.DrawSphere (transform.position, size);
				break;

			case GizmoType.WireSphere:
				Gizmos.DrawWireSphere (transform.position, size);
				break;
			case GizmoType.DrawCube :
				Gizmos.DrawCube(transform.position, vectorSize);
				break;
			case GizmoType.DrawWireCube :
				Gizmos.DrawWireCube (transform.position, vectorSize);
				break;
			case GizmoType.DrawIcon :
				Gizmos.DrawIcon (transform.position, iconName);
				break;
			case GizmoType.DrawLine :
				// lineTo is a world point, while DrawRay treats rayDirection as an offset, so the
				// ray ends at position + rayDirection.
				Gizmos.DrawLine(transform.position, lineTo);
				break;
			case GizmoType.DrawRay :
				Gizmos.DrawRay (transform.position, rayDirection);
			break;

		}

	}
}
