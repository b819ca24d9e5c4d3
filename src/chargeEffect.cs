using UnityEngine;

public class chargeEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The effect is visible only while the primary button or touch is held, and is checked
		// every frame.
		if(!Input.GetMouseButton(0))
		{
			transform.localScale = new Vector3 (0f,0f,0f);
		}
		else if(Input.GetMouseButton(0))
		{
			transform.localScale = new Vector3 (1f,1f,1f);
		}		
	}
}
