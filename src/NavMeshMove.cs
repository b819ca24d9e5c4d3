/*
 * Sends the object's NavMeshAgent to MovePoint once at Start; later changes to MovePoint are not
 * applied.
 */
using UnityEngine;

public class NavMeshMove : MonoBehaviour
{
	private NavMeshAgent navMeshAgent;

	public Vector3 MovePoint;

	private void Start()
	{
		navMeshAgent = GetComponent<NavMeshAgent>();
		navMeshAgent.destination = MovePoint;
	}
}
