using UnityEngine;

/// <summary>
/// Demo script: a right click spawns throwObject at this transform's position and rotation.
/// </summary>
public class throwSkill : MonoBehaviour {

    public GameObject throwObject;

		// Use this for initialization
	void Start () {
       


    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(1))
        {
            TG.Instantiate(throwObject, transform.position, transform.rotation);
        } 
    }
}
