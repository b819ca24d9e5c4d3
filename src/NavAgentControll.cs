/*
 * Moves a NavMeshAgent toward a target. From Start it sets up to three independent removals or
 * halts: a lifetime timer, a delayed stop of the agent, and destruction on arrival.
 */
using System.Collections;
using UnityEngine;

public class NavAgentControll : MonoBehaviour
{
	private NavMeshAgent navMeshAgent;

	public Transform destinationTarget;

	public float stopNavAgentTime = 0.4f;

	public bool destroyOnDestination = true;

	public float maximumAliveTime = 10f;

	private void Start()
	{
		navMeshAgent = GetComponent<NavMeshAgent>();
		if (maximumAliveTime > 0f)
		{
			Object.Destroy(base.gameObject, maximumAliveTime);
		}
		if (stopNavAgentTime > 0f)
		{
			StartCoroutine(StopNavAgent());
		}
		if (destroyOnDestination)
		{
			StartCoroutine(DestroyOnDestination());
		}
	}

	private IEnumerator DestroyOnDestination()
	{
		if ((destinationTarget ? true : false))
		{
			navMeshAgent.destination = destinationTarget.position;
		}
		// Waits one frame so the agent has a destination before remainingDistance is read.
		yield return null;
		// Arrival means being within the agent radius plus 0.2, so with radius 0.5 the loop ends
		// at 0.7 or less. The destination is refreshed every 0.2 s to follow a moving target.
		while ((double)navMeshAgent.remainingDistance > (double)navMeshAgent.radius + 0.2)
		{
			if ((destinationTarget ? true : false))
			{
				navMeshAgent.destination = destinationTarget.position;
			}
			yield return new WaitForSeconds(0.2f);
		}
		Object.Destroy(base.gameObject);
	}

	private IEnumerator StopNavAgent()
	{
		yield return new WaitForSeconds(stopNavAgentTime);
		// Once the agent is halted, remainingDistance can stay above the threshold. The lifetime
		// timer, when positive, then removes the object.
		navMeshAgent.Stop();
	}
}
