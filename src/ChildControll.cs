/*
 * In Awake, activates this object and all its children when activeChildOnAwake is set.
 */
using UnityEngine;

public class ChildControll : MonoBehaviour {

    public bool activeChildOnAwake = false;
	// Use this for initialization
	void Awake () 
    {
	    if( activeChildOnAwake == true )
            gameObject.SetActiveRecursively(true);
	}
}
