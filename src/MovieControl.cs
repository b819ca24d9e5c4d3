/*
 * Start is empty, so attaching this component adds no behaviour.
 */
using UnityEngine;

public class MovieControl : MonoBehaviour {
	
    void Start()
    {
    }
}
