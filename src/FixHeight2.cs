/*
 * After other updates each frame, pins this shadow's world height at 0.1 and leaves its x and z as
 * they are.
 */
using UnityEngine;

public class FixHeight2 : FakeShadow
{
	public override void OnDestroy()
	{
		base.OnDestroy();
	}

    private void LateUpdate()
    {
        Vector3 vector = base.transform.position;
        vector.y = 0.1f;
        base.transform.position = vector;
    }
}
