/*
 * Hides the object's tag for delayTime seconds after start, then restores it.
 */
using UnityEngine;
using System.Collections;

public class DelayedTrigger : MonoBehaviour {

	public float delayTime;

	private IEnumerator Start () {
		string myTag = tag;
		tag = "Untagged";
		yield return new WaitForSeconds(delayTime);
		tag = myTag;
	}
}
