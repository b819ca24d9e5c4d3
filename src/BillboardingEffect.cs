/*
 * Once at Start, points the object at the main camera, or away from it when invertFront is set.
 * Without a main camera it does nothing.
 */
using UnityEngine;

public class BillboardingEffect : MonoBehaviour
{
    public bool invertFront = false;
	void Start () {
        if (Camera.main == null)
            return;

		transform.LookAt(Camera.main.transform);
		if(invertFront)
			transform.forward = -transform.forward;
	}

}
