/*
 * Moves its object to the world origin when it wakes.
 */
using UnityEngine;

public class PositionZero : MonoBehaviour {

    private void Awake()
    {
        gameObject.transform.position = new Vector3(0f, 0f, 0f);
    }

}
