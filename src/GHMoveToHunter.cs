/*
 * Keeps this object at the horizontal offset it had from a target, by default the selected player,
 * when it was enabled; its own height never changes.
 */
using UnityEngine;

public class GHMoveToHunter : MonoBehaviour
{
	public Transform target = null;
	Vector3 offsetPosition;

	void OnEnable()
	{
		if ( target == null && Player.SelectPlayer )
		{
			target = Player.SelectPlayer.transform;
		}

		if ( target )
		{
			// Recomputed on every enable, so re-enabling captures the current gap.
			offsetPosition = target.transform.position - transform.position;
		}
	}

	void Update ()
	{
		if ( target )
		{
			float oldY = transform.position.y;
			transform.position = target.transform.position - offsetPosition;

			Vector3 convertedPos = transform.position;
			convertedPos.y = oldY;
			transform.position = convertedPos;
		}
	}
}
