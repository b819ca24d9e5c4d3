/*
 * Waits until a player is selected, then makes this object follow its target each frame, either
 * exactly or keeping the offset measured from a head pivot.
 */
using UnityEngine;
using System.Collections;

public class GHMoveToPlayer : MonoBehaviour
{
	public Transform target;
	public bool useHeadPivot = false;
	private Vector3 offsetPosition;

	IEnumerator Start ()
	{
		while ( Player.SelectPlayer == null )
			yield return null;

		// 타겟을 체크
		// 플레이어가 등장중이면
		if ( target == null )
		{
			target = Player.SelectPlayer.transform;
		}

		if ( useHeadPivot )
		{
			// Requires a MoveToParent component among the target's children; the offset taken here
			// is kept from then on.
			this.transform.position = target.GetComponentInChildren<MoveToParent>().transform.position;
			offsetPosition = this.target.position - this.transform.position;
		}
	}

	void Update()
	{
		if ( target )
		{
			if ( useHeadPivot )
			{
				transform.position =  target.position - offsetPosition;
			}
			else
			{
				transform.position = target.position;
			}
		}
	}
}
