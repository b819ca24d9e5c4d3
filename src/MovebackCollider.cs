/*
 * Clicking this object asks GHGlobal to move back.
 */
using UnityEngine;

public class MovebackCollider : MonoBehaviour {
	void OnClick() { GHGlobal.instance.MoveBack(); }
}
