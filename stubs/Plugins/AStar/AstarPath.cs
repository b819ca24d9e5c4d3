// Stand-in for the A* Pathfinding Project (AstarPath, NNInfo, GraphNode): there is no scanned graph, so a nearest-node query finds no node.
using UnityEngine;

namespace Pathfinding
{
	public class GraphNode
	{
		public Vector3 position;
	}

	public struct NNInfo
	{
		public GraphNode node;
	}
}

public class AstarPath
{
	public static readonly AstarPath active = new AstarPath();

	public Pathfinding.NNInfo GetNearest(Vector3 position)
	{
		return new Pathfinding.NNInfo { node = null };
	}
}
