// Stand-in for the Unity engine (UnityEngine.NavMeshAgent, NavMesh, NavMeshHit, ObstacleAvoidanceType,
// NavMeshPathStatus; Unity 5.4 layout, namespace UnityEngine): there is no navigation mesh, so agents hold their
// settings and never move, no path is computed, and searches find nothing.
namespace UnityEngine
{
	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		LowQualityObstacleAvoidance = 1,
	}

	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2,
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public bool hit { get; set; }
	}

	public class NavMeshAgent : Behaviour
	{
		public Vector3 destination { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public float speed { get; set; } = 3.5f;
		public float acceleration { get; set; } = 8f;
		public float angularSpeed { get; set; } = 120f;
		public float stoppingDistance { get; set; }
		public int walkableMask { get; set; } = -1;
		public int avoidancePriority { get; set; } = 50;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		public bool autoTraverseOffMeshLink { get; set; } = true;
		public bool autoRepath { get; set; } = true;
		public bool updateRotation { get; set; } = true;

		/// <summary>
		/// Not a Unity member: the game reads it as the distance at which an agent turns to its next waypoint,
		/// and 0 as "no waypoint distance". Agents here follow no waypoints, so it stays 0 unless set.
		/// </summary>
		public float nextWaypointDistance;

		/// <summary>No path is ever computed, so nothing remains to walk.</summary>
		public float remainingDistance { get { return 0f; } }

		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathInvalid; } }

		/// <summary>The agent never steers.</summary>
		public Vector3 desiredVelocity { get { return Vector3.zero; } }

		public void Stop() { }

		/// <summary>Nothing blocks the way: false, with the hit at the target itself.</summary>
		public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
		{
			hit = new NavMeshHit { position = targetPosition, hit = false };
			return false;
		}
	}

	public static class NavMesh
	{
		/// <summary>There is no navigation mesh: no point is found.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			return false;
		}
	}
}
