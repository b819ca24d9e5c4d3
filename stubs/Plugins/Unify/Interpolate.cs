// Stand-in for the Unify wiki script Interpolate (Interpolate.NewCatmullRom): a Catmull-Rom spline through the given nodes.
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
	/// <summary>
	/// Points on the Catmull-Rom spline that passes through every node: the first node, then slices points per
	/// segment, each segment ending on its node. Without loop the end nodes stand in for the missing outer
	/// control points; with loop the spline also closes from the last node back to the first.
	/// </summary>
	public static IEnumerable<Vector3> NewCatmullRom(Vector3[] nodes, int slices, bool loop)
	{
		int count = nodes.Length;
		if (count == 0)
			yield break;
		yield return nodes[0];
		if (count < 2 || slices < 1)
			yield break;

		int segments = loop ? count : count - 1;
		for (int i = 0; i < segments; i++)
		{
			Vector3 p0 = nodes[Index(i - 1, count, loop)];
			Vector3 p1 = nodes[Index(i, count, loop)];
			Vector3 p2 = nodes[Index(i + 1, count, loop)];
			Vector3 p3 = nodes[Index(i + 2, count, loop)];
			for (int s = 1; s <= slices; s++)
				yield return CatmullRom(p0, p1, p2, p3, s / (float)slices);
		}
	}

	private static int Index(int i, int count, bool loop)
	{
		if (loop)
			return ((i % count) + count) % count;
		return Mathf.Clamp(i, 0, count - 1);
	}

	private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * (2f * p1
			+ (p2 - p0) * t
			+ (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2
			+ (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}
}
