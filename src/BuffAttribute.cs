/*
 * Base component for timed buff effects: a subclass assigns buffFn before Start, and Start runs it
 * as a coroutine with buffTime only when both are set and positive.
 */
using UnityEngine;
using System.Collections;


public class BuffAttribute : MonoBehaviour
{
	public bool disableBillboard = false;
	public bool useNaviScale = false;
	public bool spawnBottomPosition = false;

	public Vector3 spawnOffset = Vector3.zero;
	protected BuffFn buffFn = null;
	public float buffTime = 0;

	protected delegate IEnumerator BuffFn (float time);

	void Start ()
	{
		if (null != buffFn && 0 < buffTime)
		{
			StartCoroutine( buffFn(buffTime) );
		}
	}
}
