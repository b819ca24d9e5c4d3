/*
 * Moves the camera along a BezierCurves path from t 0 to 1, optionally facing lookpos, then stops.
 */
using UnityEngine;

public class BezierCamera : MonoBehaviour
{
    public BezierCurves curve;
    public Transform lookpos;

    float t = 0.0f;
    public bool isBezierEnd = true;

    float speed = 0.1f;

    void Update()
    {
        if (!isBezierEnd)
        {
            return;
        }

        t += Time.deltaTime * speed;

        // Speed starts at 0.1 and grows by 0.001 every frame, so the camera accelerates along the
        // curve.
        speed += 0.001f;

        if (t > 1.0f)
        {
            t = 1.0f;
            isBezierEnd = false;
        }

        if (isBezierEnd == true)
        {
            transform.position = curve.GetPoint(t);

            if (lookpos!= null)
            {
                transform.LookAt(lookpos);
            }
        }       
	}
}
