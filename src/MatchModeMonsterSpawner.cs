#region

using UnityEngine;

#endregion

public class MatchModeMonsterSpawner : MonoBehaviour
{
    public Transform childTransform;

	// Use this for initialization
	void Awake () 
	{
        // 하위객체를 찾음
	    Transform[] a = GetComponentsInChildren<Transform>();
        // GetComponentsInChildren includes this object's own Transform at index 0, so index 1 is
        // the first child in depth order; with no children this throws.
        childTransform = a[1];
    }

}
