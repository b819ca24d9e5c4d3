/*
 * Marked obsolete as an error, so code that references this type fails to compile. An attached
 * instance warns in Awake, then snaps each frame to its target raised by height.
 */
using UnityEngine;

[System.Obsolete("Not used anymore, MoveToTarget을 사용하세요.", true)]
public class MoveToTargetPosition : MonoBehaviour
{
    [HideInInspector] public Transform target;
    public float height;

    void Awake()
    {
        Debug.LogWarning("User MoeToTarget, MoveToTarget을 사용하세요.", transform);
    }

	// Update is called once per frame
	void Update () {
	    if(target != null)
	    {
			transform.position = target.transform.position;
			transform.Translate(0, height, 0);
	    }
	    else
	        Destroy(gameObject);
	}
}
