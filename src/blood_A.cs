/*
 * On each enable, waits a frame, adds a random yaw within 45 degrees, then deactivates after
 * renderOffTime.
 */
using UnityEngine;
using System.Collections;

public class blood_A : MonoBehaviour {

	public float renderOffTime = 1f;

	private void OnEnable() {
		StartCoroutine(OnActive());
	}

	private IEnumerator OnActive() {
		yield return null;

		transform.Rotate(new Vector3(0f, Random.Range(-45f, 45f), 0f));
		yield return new WaitForSeconds(renderOffTime);
		gameObject.SetActive(false);
	}
}
