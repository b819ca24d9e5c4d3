/*
 * Sends an arrow along a NavMeshAgent path while it is hidden, halts it after a delay, shows it
 * for a short blink and destroys it. The lifetime timer and the arrival check can remove it
 * sooner.
 */
using System.Collections;
using UnityEngine;

public class NavArrow : MonoBehaviour
{
	private NavMeshAgent navMeshAgent;

	public Transform destinationTarget;

	public float stopNavAgentTime = 0.4f;

	public float blinkTime = 0.2f;

	public bool destroyOnDestination = true;

	public float maximumAliveTime = 10f;

	private IEnumerator Start()
	{
		navMeshAgent = GetComponent<NavMeshAgent>();
		if (destroyOnDestination)
		{
			StartCoroutine(DestroyOnDestination());
		}
		Renderer childRenderer = GetComponentInChildren<Renderer>();
		if (maximumAliveTime > 0f)
		{
			Object.Destroy(base.gameObject, maximumAliveTime);
		}
		// Keeping the child renderer hidden during travel makes the arrow appear only where it
		// stops.
		childRenderer.enabled = false;
		if (stopNavAgentTime > 0f)
		{
			yield return new WaitForSeconds(stopNavAgentTime);
			// Stops the agent only if the object is still active, the agent exists and its path is
			// not invalid.
			if (base.gameObject.activeInHierarchy && navMeshAgent != null && navMeshAgent.pathStatus != NavMeshPathStatus.PathInvalid)
			{
				navMeshAgent.Stop();
			}
		}
		// With blinkTime 0.2, the arrow is visible for 0.2 s before Start destroys it.
		childRenderer.enabled = true;
		if (blinkTime > 0f)
		{
			yield return new WaitForSeconds(blinkTime);
		}
		Object.Destroy(base.gameObject);
	}

	private IEnumerator DestroyOnDestination()
	{
		if ((destinationTarget ? true : false) && base.gameObject.activeInHierarchy)
		{
			navMeshAgent.destination = destinationTarget.position;
		}
		yield return null;
		// The distance is read once here and reread after each wait, against the same radius plus
		// 0.2 threshold.
		float remainDistance = navMeshAgent.remainingDistance;
		while (base.transform != null && (double)remainDistance > (double)navMeshAgent.radius + 0.2)
		{
			if ((destinationTarget ? true : false))
			{
				navMeshAgent.destination = destinationTarget.position;
			}
			yield return new WaitForSeconds(0.2f);
			if (base.transform != null)
			{
				yield break;
			}
			remainDistance = navMeshAgent.remainingDistance;
		}
		Object.Destroy(base.gameObject);
	}
}
