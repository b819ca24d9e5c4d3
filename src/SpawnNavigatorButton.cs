/*
 * Pulses the arrow button's tint while GHStage reports a fight and hides the button once it does
 * not; clicking asks the selected player's SpawnNavigator for an arrow to the nearest
 * high-priority waypoint.
 */
using UnityEngine;
using System.Collections;

public class SpawnNavigatorButton : MonoBehaviour
{
	bool isAnimation;
	Transform moveCharacterIcon;

	void Awake()
	{
		isAnimation = false;
		moveCharacterIcon = transform.parent.FindChild("IconMoveCharater");
	}

	void OnEnable()
	{
		if (GetComponent<Collider>())
			GetComponent<Collider>().enabled = true;

		isAnimation = true;
		StartCoroutine("ArrowAlphaAnimationCo");
		// Places the button beside the IconMoveCharater sibling, 25 right and 8 down in local
		// units, each time it is enabled.
		transform.localPosition = moveCharacterIcon.localPosition + new Vector3(25f, -8.0f, 0);
	}
	void Disable()
	{
		StopCoroutine("ArrowAlphaAnimationCo");
		isAnimation = false;
	}
	void OnClick()
	{
		SpawnNavigator spawnNavi = Player.SelectPlayer.GetComponent<SpawnNavigator>();

		spawnNavi.SpawnNextWaypoint();
	}

	IEnumerator PauseCollider()
	{
		if (GetComponent<Collider>())
			GetComponent<Collider>().enabled = false;
		yield return new WaitForSeconds(1.0f);
		if (GetComponent<Collider>())
			GetComponent<Collider>().enabled = true;
	}

	IEnumerator ArrowAlphaAnimationCo()
	{
		while (isAnimation)
		{
			// Deactivating here ends the loop; OnEnable starts it again the next time the button
			// is shown.
			if (!GHStage.IsFight)
			{
				gameObject.SetActive(false);
				yield break;
			}

			TweenColor.Begin(gameObject, 0.3f, UIColor.tr20);

			yield return new WaitForSeconds(0.5f);

			TweenColor.Begin(gameObject, 0.3f, Color.white);

			yield return new WaitForSeconds(1.0f);
		}
	}
}
